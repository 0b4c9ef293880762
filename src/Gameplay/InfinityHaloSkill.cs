/*
 * Runs a halo that fires pooled light bullets for the skill's duration. On trigger, a coroutine
 * first lowers the player's base-attack cooldown through an override. It then places the halo near
 * the player and fires every delayFire seconds until the remaining time reaches zero.
 * DeactiveSkill, SuddenInterruptSkill and SilentShoutCallback each call GetSkillData on the base
 * attack after the override. The bullet pool and the fire-effect list are paired by index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Gameplay
{
	public class InfinityHaloSkill : CharacterSkill
	{		
		[SerializeField]
		private float
			delayFire;
		
		[SerializeField]
		private float
			offsetFire;
		
		/// <summary>
		/// Remaining halo time. The fire loop lowers it by delayFire after each wait, and a silent
		/// shout zeroes it to end the loop early.
		/// </summary>
		private float
			haloDurationLeft;
		
		[SerializeField]
		private Transform
			haloEffect;
		
		private IEnumerator
			haloCoroutine;
		
		[SerializeField]
		private AudioSource
			sfxActivateSound;
		
		[SerializeField]
		private List <AudioSource>
			asSFXFire;

		[Header("Override Attack Cooldown")]
		[SerializeField]
		private float overrideBaseAttackCooldown = 0.2f;

		[SerializeField]
		private List <MultiSwordBullet>
			lightBulletPool = new List <MultiSwordBullet> ();
		
		[SerializeField]
		private List <Transform>
			listFireEffect = new List <Transform> ();
			
		protected override void Awake ()
		{
			base.Awake ();
			InitHaloLightBullet ();
			GameStateManager.gameStateChanged += GameStateCallback;
			// Unparenting keeps the halo at the spot where the coroutine places it instead of
			// moving with its parent.
			haloEffect.parent = null;
		}

		protected override void OnDestroy ()
		{
			base.OnDestroy ();
			GameStateManager.gameStateChanged -= GameStateCallback;
		}
		
		private void InitHaloLightBullet ()
		{
			for (int i = 0; i < lightBulletPool.Count; i++) {
				lightBulletPool [i].InitBullet ();
			}
		}
		
		protected override void OnTriggerSkill ()
		{
			if (IsAvailable ()) {
				base.OnTriggerSkill ();
				haloCoroutine = HaloFireCoroutine ();
				StartCoroutine (haloCoroutine);
				if (SoundManager.soundOn) {
					sfxActivateSound.Play ();
				}
			}
		}
		
		/// <summary>
		/// For example, a duration of 3 s with a delayFire of 0.5 s gives six passes: 3, 2.5, 2,
		/// 1.5, 1 and 0.5 are all above zero.
		/// </summary>
		private IEnumerator HaloFireCoroutine ()
		{
			ComponentCacher.Instance.PlayerBaseAttack.OverrideAttackCooldown (overrideBaseAttackCooldown);

			Vector3 playerPos = ComponentCacher.PlayerTrans.position;
			haloEffect.position = new Vector3 (playerPos.x + 2f, playerPos.y + 1f, 0);
			haloEffect.gameObject.SetActive (true);
			haloDurationLeft = duration;
			
			while (haloDurationLeft > 0) {
				// Only the first inactive bullet fires on each pass. If every bullet is still in
				// flight, that pass fires nothing but still spends its time.
				for (int i = 0; i < lightBulletPool.Count; i++) {
					if (!lightBulletPool [i].gameObject.activeSelf) {
						// The vertical spread is uniform within ±offsetFire. The bullet starts one
						// unit right of the flash spot.
						Vector3 fireBladePos = new Vector3 (haloEffect.position.x, haloEffect.position.y + Random.Range (-offsetFire, offsetFire), 0);
						lightBulletPool [i].SetPosition (fireBladePos + Vector3.right);
						lightBulletPool [i].SetMoveRotation (Vector3.right);
						lightBulletPool [i].ActivateGameObject ();
						
						// The same index is used in listFireEffect, so that list needs at least as
						// many entries as the pool.
						listFireEffect [i].position = fireBladePos;
						listFireEffect [i].gameObject.SetActive (true);
						StickmanController.BladeNumber = Random.Range (1, 3);
						StickmanController.isStrikeHit = true;
						MakeSFXFire ();
						break;
					}
				}
				yield return new WaitForSeconds (delayFire);
				haloDurationLeft -= delayFire;
			}			
			
			// The halo is also hidden when a silent shout zeroes the remaining time; that happens
			// once the current wait ends.
			haloEffect.gameObject.SetActive (false);
		}
		
		protected override void DeactiveSkill ()
		{
			base.DeactiveSkill ();

			ComponentCacher.Instance.PlayerBaseAttack.GetSkillData ();
		}
		
		private void GameStateCallback (GameState state)
		{
			switch (state) {
			case GameState.LOSE:
			case GameState.COMEINPORTAL:
				SuddenInterruptSkill ();
				// Only these two states clear bullets already in flight. FINISHBOSS stops the halo
				// but leaves the bullets running.
				StartCoroutine (DeactivateAllBlade ());
				break;
			case GameState.FINISHBOSS:
				SuddenInterruptSkill ();
				break;
			}
		}
		
		protected override void SuddenInterruptSkill ()
		{
			base.SuddenInterruptSkill ();
			playerInput.IsSkillInUse (false, skillNumber);
			// The coroutine field is set only on trigger, so it can still be null here.
			if (haloCoroutine != null){
				StopCoroutine (haloCoroutine);
			}

			haloEffect.gameObject.SetActive (false);

			ComponentCacher.Instance.PlayerBaseAttack.GetSkillData ();
		}
		
		private IEnumerator DeactivateAllBlade ()
		{
			for (int i = 0; i < lightBulletPool.Count; i++) {
				lightBulletPool [i].gameObject.SetActive (false);
			}

			yield return new WaitForFixedUpdate ();
		}
		
		private void MakeSFXFire ()
		{
			if (!SoundManager.soundOn){
				return;
			}
				
			// The first idle source plays. If every source is busy, this shot is silent.
			for (int i = 0; i < asSFXFire.Count; i++) {
				if (!asSFXFire [i].isPlaying) {
					asSFXFire [i].Play ();
					break;
				}
			}
		}

		protected override void SilentShoutCallback (float duration)
		{
			if (!playerInput.IsUsingSpecificSkill (skillNumber)) {
				return;
			}

			durationSkillManager.KillCharacterDurationSkill ();

			playerInput.IsSkillInUse (false, skillNumber);
			haloDurationLeft = 0;

			ComponentCacher.Instance.PlayerBaseAttack.GetSkillData ();
		}
	}
}
