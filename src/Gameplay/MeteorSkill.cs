/*
 * Rains meteors near the camera for the skill's duration. On trigger, a spawner coroutine starts
 * one free meteor after each random delay. Each meteor runs its own fall coroutine: it moves to
 * the ground line, then plays the ground effects, camera shake, vibration and explosion sound if
 * it landed in view, sinks further and is hidden. The meteor list and the two effect lists share
 * indexes, so entry i of each belongs to meteor i. Portal, reborn and boss-finish states interrupt
 * the skill and hide all meteors, while losing only stops the spawner.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Gameplay
{
	public class MeteorSkill : CharacterSkill
	{
		/// <summary>
		/// Seconds of rain left. It is set from duration when the rain starts, and the silent-shout
		/// callback sets it to zero to end the loop early.
		/// </summary>
		private float meteorDurationLeft;

		[SerializeField]
		private float meteorSpeed;

		[SerializeField]
		private Vector2 delayFall = new Vector2(0.1f, 0.3f);

		[SerializeField]
		private float groundY = -2.73f;

		[SerializeField]
		private float minX = 4, maxX = 10;

		[SerializeField]
		private float delta = 15;

		[SerializeField]
		private List<Transform> listMeteor;

		[SerializeField]
		private List<ParticleSystem> listFxGround;

		[SerializeField]
		private List<GameObject> listFxGround2;

		[SerializeField]
		private List<AudioSource> listExplosionSound;

		[SerializeField]
		private List<AudioSource> listFallSound;

		private IEnumerator fallMeteorCoroutine;

		private CamFollow camFollow;

		private Transform cameraTrans;

		protected override void Awake()
		{
			base.Awake();

			Init();

			GameStateManager.gameStateChanged += GameStateCallback;
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			GameStateManager.gameStateChanged -= GameStateCallback;
		}

		private void Init()
		{
			cameraTrans = ComponentCacher.CameraTrans;

			camFollow = ComponentCacher.Instance.CamFollow;

			// With no parent, the meteors and effects stay in world space and do not follow this
			// object.
			for (int i = 0; i < listMeteor.Count; i++)
			{
				listMeteor[i].parent = null;
			}

			for (int i = 0; i < listFxGround.Count; i++)
			{
				listFxGround[i].transform.parent = null;
			}

			for (int i = 0; i < listFxGround2.Count; i++)
			{
				listFxGround2[i].transform.parent = null;
			}
		}

		protected override void OnTriggerSkill()
		{
			if (IsAvailable())
			{
				base.OnTriggerSkill();

				// The enumerator is kept so that the LOSE state can stop this exact coroutine.
				fallMeteorCoroutine = DoFallMeteorCoroutine();

				StartCoroutine(fallMeteorCoroutine);
			}
		}

		private IEnumerator DoFallMeteorCoroutine()
		{
			meteorDurationLeft = duration;

			while (meteorDurationLeft > 0)
			{
				// Only the first inactive meteor starts on each tick. If all meteors are busy,
				// none spawns but the timer still counts down.
				for (int i = 0; i < listMeteor.Count; i++)
				{
					if (!listMeteor[i].gameObject.activeSelf)
					{
						// Integer Random.Range excludes 5, so BladeNumber is 3 or 4.
						StickmanController.BladeNumber = Random.Range(3, 5);

						StickmanController.isStrikeHit = true;

						StartCoroutine(DoFallMeteor(i));

						break;
					}
				}

				float randomDelay = Random.Range(delayFall.x, delayFall.y);

				yield return new WaitForSeconds(randomDelay);

				// The actual delay waited is subtracted. For example, a duration of 2 with delays
				// from 0.1 to 0.3 gives about 7 to 20 spawn attempts.
				meteorDurationLeft -= randomDelay;
			}
		}

		// GameState
		/***********/

		private void GameStateCallback(GameState state)
		{
			switch (state)
			{
				case GameState.COMEINPORTAL:
					SuddenInterruptSkill();

					// SuddenInterruptSkill has already stopped all coroutines, including the fall
					// coroutines, so the meteors hidden here stay hidden.
					StartCoroutine(DeactiveAllMeteor());

					break;

				case GameState.LOSE:
					// LOSE stops only the spawner, and meteors already falling finish their fall.
					if (fallMeteorCoroutine != null)
						StopCoroutine(fallMeteorCoroutine);
					break;

				case GameState.REBORN:
					SuddenInterruptSkill();

					StartCoroutine(DeactiveAllMeteor());
					break;
				case GameState.FINISHBOSS:
					SuddenInterruptSkill();

					StartCoroutine(DeactiveAllMeteor());
					break;
			}
		}

		protected override void SuddenInterruptSkill()
		{
			base.SuddenInterruptSkill();

			playerInput.IsSkillInUse(false, skillNumber);

			StopAllCoroutines();
		}

		private IEnumerator DeactiveAllMeteor()
		{
			for (int i = 0; i < listMeteor.Count; i++)
			{
				listMeteor[i].gameObject.SetActive(false);
			}

			// All meteors are hidden before the first yield; the wait only lets the coroutine end
			// on the next physics step.
			yield return new WaitForFixedUpdate();
		}

		private IEnumerator DoFallMeteor(int meteorID)
		{
			// Start x is random, from minX left to maxX right of the camera, and 5 units above it.
			// With the defaults and the camera at x 0, x falls between -4 and 10.
			Vector3 startPos = new Vector3(Random.Range(cameraTrans.position.x - minX, cameraTrans.position.x + maxX),
				cameraTrans.position.y + 5, 0);

			// The end point is delta to the right of the start and 5 below groundY, so the meteor
			// falls on a diagonal that passes through the ground.
			Vector3 endPos = new Vector3(startPos.x + delta, groundY - 5, 0);

			listMeteor[meteorID].position = startPos;

			listMeteor[meteorID].gameObject.SetActive(true);

			MakeMeteorFallSound();

			// Each meteor gets its own speed, between meteorSpeed + 1 and meteorSpeed + 3.
			float finalSpeed = meteorSpeed + Random.Range(1f, 3f);

			while (listMeteor[meteorID].position.y > groundY)
			{
				listMeteor[meteorID].position = Vector3.MoveTowards(listMeteor[meteorID].position, endPos, finalSpeed * Time.deltaTime);
				yield return null;
			}

			// Impact effects play only if the meteor was not hidden mid-fall and landed right of
			// the camera's x minus 4.
			if (listMeteor[meteorID].gameObject.activeSelf && listMeteor[meteorID].position.x > cameraTrans.position.x - 4)
			{
				listFxGround[meteorID].transform.position = listMeteor[meteorID].position;

				listFxGround[meteorID].Play();

				listFxGround2[meteorID].transform.position = listMeteor[meteorID].position;
				listFxGround2[meteorID].SetActive(true);

				camFollow.ShakeOnHit();

				SoundManager.Vibrate();

				MakeMeteorExplosionSound();
			}

			// After the impact the meteor keeps moving toward endPos until it is 5 below the
			// ground, then it is hidden so the spawner can use it again.
			while (listMeteor[meteorID].position.y > groundY - 5)
			{
				listMeteor[meteorID].position = Vector3.MoveTowards(listMeteor[meteorID].position, endPos, finalSpeed * Time.deltaTime);
				yield return null;
			}

			listMeteor[meteorID].gameObject.SetActive(false);
		}

		private void MakeMeteorFallSound()
		{
			if (SoundManager.soundOn == false)
				return;

			// The first idle source plays; if every source is already playing, this fall sound is
			// dropped.
			for (int i = 0; i < listFallSound.Count; i++)
			{
				if (!listFallSound[i].isPlaying)
				{
					listFallSound[i].Play();

					break;
				}
			}
		}

		public void MakeMeteorExplosionSound()
		{
			if (SoundManager.soundOn == false)
				return;

			// The first idle explosion source plays; if all are busy, no explosion sound plays.
			for (int i = 0; i < listExplosionSound.Count; i++)
			{
				if (!listExplosionSound[i].isPlaying)
				{
					listExplosionSound[i].Play();

					break;
				}
			}
		}

		// Skill Manager
		/***************/

		protected override void SilentShoutCallback(float duration)
		{
			// This acts only while this skill is in use. Setting the remaining time to zero makes
			// the spawner loop exit after its current wait.
			if (playerInput.IsUsingSpecificSkill(skillNumber))
			{
				durationSkillManager.KillCharacterDurationSkill();

				playerInput.IsSkillInUse(false, skillNumber);

				meteorDurationLeft = 0;
			}
		}
	}
}
