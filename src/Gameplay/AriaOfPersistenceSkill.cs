/*
 * Runs a timed shield skill: when the skill is available, triggering it shows a shield effect,
 * makes the player unhittable, plays shield audio if sound is on, and starts an attack loop. The
 * loop has no exit of its own. It is ended from outside, either by stopping the stored enumerator
 * or by stopping all coroutines on certain game states. Each exit path hides the shield and
 * weapon, stops the audio and makes the player hittable again. The game-state subscription added
 * in Awake is removed in OnDestroy.
 */
using System.Collections;
using UnityEngine;

namespace Gameplay
{
	public class AriaOfPersistenceSkill : CharacterSkill
	{
		/// <summary>
		/// Pause after each weapon flash. With the default of 0.5 s and the fixed 0.2 s flash, one
		/// attack cycle lasts 0.7 s.
		/// </summary>
		[SerializeField]
		private float
			delayDynamicAttack = 0.5f;
		
		[SerializeField]
		private PlayerHealth
			playerHealth;
		
		[SerializeField]
		private GameObject
			shieldEffect;
		
		[SerializeField]
		private GameObject
			dynamicWeapon;
		
		[SerializeField]
		private AudioSource
			sfxMusicShield;

		/// <summary>
		/// Holds the exact run started on trigger, so StopCoroutine can end that run without
		/// touching other coroutines.
		/// </summary>
		private IEnumerator dynamicAttackCoroutine;
				
		protected override void Awake ()
		{
			base.Awake ();
			GameStateManager.gameStateChanged += GameStateCallback;
		}

		protected override void OnDestroy ()
		{
			base.OnDestroy ();
			GameStateManager.gameStateChanged -= GameStateCallback;
		}
		
		protected override void OnTriggerSkill ()
		{
			if (IsAvailable ()) {
				base.OnTriggerSkill ();
				InvokeShieldCoroutine ();
			}
		}
		
		private void InvokeShieldCoroutine ()
		{
			shieldEffect.SetActive (true);
			playerComponents.Stat.CanBeHit = false;
			dynamicAttackCoroutine = DoDynamicAttack ();
			StartCoroutine (dynamicAttackCoroutine);
			if (SoundManager.soundOn) {
				sfxMusicShield.Play ();
			}
		}
		
		private IEnumerator DoDynamicAttack ()
		{
			while (true) {
				// The integer overload excludes the upper bound, so this picks blade 1 or 2.
				StickmanController.BladeNumber = Random.Range (1, 3);
				StickmanController.isStrikeHit = true;
				dynamicWeapon.gameObject.SetActive (true);
				yield return new WaitForSeconds (.2f);
				dynamicWeapon.gameObject.SetActive (false);
				yield return new WaitForSeconds (delayDynamicAttack);
			}
		}
		
		protected override void DeactiveSkill ()
		{
			base.DeactiveSkill ();
			shieldEffect.SetActive (false);
			playerComponents.Stat.CanBeHit = true;
			// Requires that the skill was triggered first, since the coroutine field is only set
			// there. The weapon is put away too, in case the loop stopped in its active phase.
			StopCoroutine (dynamicAttackCoroutine);
			dynamicWeapon.SetActive (false);
			sfxMusicShield.Stop ();
		}
		
		private void GameStateCallback (GameState state)
		{
			switch (state) {
			case GameState.REBORN:
			case GameState.COMEINPORTAL:
			case GameState.FINISHBOSS:
				// Stopping all coroutines here is what ends the attack loop on these states; the
				// interrupt puts the weapon away.
				StopAllCoroutines ();
				SuddenInterruptSkill ();
				break;
			}
		}
		
		protected override void SuddenInterruptSkill ()
		{
			base.SuddenInterruptSkill ();
			playerInput.IsSkillInUse (false, skillNumber);
			sfxMusicShield.Stop ();
			// The guard keeps an interrupt that arrives while the shield is not showing from
			// changing the player's hit state.
			if (shieldEffect.activeSelf) playerComponents.Stat.CanBeHit = true;
			shieldEffect.SetActive (false);
			dynamicWeapon.SetActive (false);
		}

		protected override void SilentShoutCallback (float duration)
		{
			if (!playerInput.IsUsingSpecificSkill (skillNumber)) {
				return;
			}

			durationSkillManager.KillCharacterDurationSkill ();
			// Like DeactiveSkill, this needs the field to have been set by a trigger. The in-use
			// check above guards that.
			StopCoroutine (dynamicAttackCoroutine);
			dynamicWeapon.SetActive (false);

			shieldEffect.SetActive (false);
			playerInput.IsSkillInUse (false, skillNumber);
			playerComponents.Stat.CanBeHit = true;
			sfxMusicShield.Stop ();
		}	
	}
}
