/*
 * Turns the player's normal attack into thrown scythe wheels while the skill is active. Activation
 * disables the weapon collider and adds fireBladeEvent to the animation trigger's
 * makeDamageEvents. Deactivation, interrupts and silent shouts reverse both steps and call
 * GetSkillData on the base attack. Each FireScytheWheel call launches the first idle wheel from a
 * pool. That wheel's coroutine flies it right past the camera, then brings it back toward the
 * player and hides it. Game-state changes also hide every wheel.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

namespace Gameplay
{
	public class ScytheWheelSkill : CharacterSkill
	{
		[Header("Override Attack Cooldown")]
		[SerializeField]
		private float overrideBaseAttackCooldown = 0.2f;

		public float bladeSpeed;
		private Transform playerTrans;
		public BoxCollider2D weaponBox2D;
		public AnimationEventTrigger animModelStickEvent;
		private Transform transCam;
		private Vector3 moveTarget;
		
		[SerializeField]
		private List <Transform>
			wheelPool;
		
		[SerializeField]
		private AudioSource
			asSFXWheel;
		
		/// <summary>
		/// The listener is attached once in Awake. Each activation and deactivation then adds this
		/// event to, or removes it from, makeDamageEvents.
		/// </summary>
		public UnityEvent
			fireBladeEvent;
		
		protected override void Awake ()
		{
			base.Awake ();
			
			GetComponents ();
			fireBladeEvent.AddListener (FireScytheWheel);
			GenerateScytheBullet ();
			GameStateManager.gameStateChanged += GameStateCallback;
		}

		protected override void OnDestroy ()
		{
			base.OnDestroy ();
			GameStateManager.gameStateChanged -= GameStateCallback;
		}
		
		private void GetComponents ()
		{
			playerTrans = stickmanController.transform;
			transCam = Camera.main.transform;
		}
		
		private void GenerateScytheBullet ()
		{
			for (int i = 0; i < wheelPool.Count; i++) {
				// Unparenting lets wheels fly independently of their parent once launched.
				wheelPool [i].parent = null;
			}
		}

		protected override void OnTriggerSkill ()
		{
			if (IsAvailable ()) {
				base.OnTriggerSkill ();
				StartScytheWheel ();
			}
		}
		
		private void StartScytheWheel ()
		{
			// Sets up the animation damage event that launches wheels and lowers the base-attack
			// cooldown for the skill's length.
			InactiveNornalAttackEvent ();
			ComponentCacher.Instance.PlayerBaseAttack.OverrideAttackCooldown (overrideBaseAttackCooldown);
		}
		
		protected override void DeactiveSkill ()
		{
			base.DeactiveSkill ();

			ComponentCacher.Instance.PlayerBaseAttack.GetSkillData ();

			ReactiveNormalAttackEvent ();
			StickmanController.isStrikeHit = false;
		}
		
		private void GameStateCallback (GameState state)
		{
			switch (state) {
			case GameState.COMEINPORTAL:
				SuddenInterruptSkill ();
				DeactiveAllBlade ();
				break;
			case GameState.FINISHBOSS:
				SuddenInterruptSkill ();
				DeactiveAllBlade ();
				break;
			case GameState.REBORN:
				SuddenInterruptSkill ();
				DeactiveAllBlade ();
				break;
			}
		}
		
		private void InactiveNornalAttackEvent ()
		{
			weaponBox2D.enabled = false;
			animModelStickEvent.makeDamageEvents.Add (fireBladeEvent);
		}
		
		private void ReactiveNormalAttackEvent ()
		{
			weaponBox2D.enabled = true;
			animModelStickEvent.makeDamageEvents.Remove (fireBladeEvent);
		}
		
		protected override void SuddenInterruptSkill ()
		{
			base.SuddenInterruptSkill ();
			// This halts any wheels mid-flight. The game-state callback then hides them with
			// DeactiveAllBlade.
			StopAllCoroutines ();
			ReactiveNormalAttackEvent ();
			playerInput.IsSkillInUse (false, skillNumber);	

			ComponentCacher.Instance.PlayerBaseAttack.GetSkillData ();
		}
		
		private void DeactiveAllBlade ()
		{
			for (int i = 0; i < wheelPool.Count; i++) {
				wheelPool [i].gameObject.SetActive (false);
			}
		}
		
		public void FireScytheWheel ()
		{			
			// Only the first inactive wheel is launched. If all are busy, no wheel fires, but the
			// sound below still plays.
			for (int i = 0; i < wheelPool.Count; i++) {
				if (!wheelPool [i].gameObject.activeSelf) {
					wheelPool [i].position = new Vector3 (playerTrans.position.x + 1, playerTrans.position.y + 1, 0);
					wheelPool [i].gameObject.SetActive (true);
					StartCoroutine (HorizontalMoveBlade (wheelPool [i]));
					// The integer range excludes 3, so this picks blade 1 or 2.
					StickmanController.BladeNumber = Random.Range (1, 3);
					StickmanController.isStrikeHit = true;
					break;
				}
			}
			
			if (SoundManager.soundOn) {
				asSFXWheel.Play ();
			}
		}
		
		private IEnumerator HorizontalMoveBlade (Transform blade)
		{
			// Move
			while (blade.position.x < transCam.position.x + 8) {
				blade.Translate (Vector3.right * bladeSpeed * Time.deltaTime);
				yield return null;
			}
			
			yield return new WaitForSeconds (.5f);
			// Return
			moveTarget = new Vector3 (playerTrans.localPosition.x, playerTrans.localPosition.y + 1, 10);
			
			// Only the x gap decides arrival, within 0.2 units. Return speed is half of
			// bladeSpeed; for example, 20 gives 10 units per second. A steady downward drift of 1
			// unit per second is added on top.
			while (Mathf.Abs (moveTarget.x - blade.localPosition.x) > 0.2f) {
				blade.localPosition = Vector3.MoveTowards (blade.localPosition, moveTarget, bladeSpeed * .5f * Time.deltaTime);
				blade.Translate (Vector3.down * Time.deltaTime);
				moveTarget = new Vector3 (playerTrans.localPosition.x, playerTrans.localPosition.y + 1, 10);
				yield return null; 
			}
			
			// Hiding the wheel returns it to the pool for the next launch.
			blade.gameObject.SetActive (false);
		}

		protected override void SilentShoutCallback (float duration)
		{
			if (!playerInput.IsUsingSpecificSkill (skillNumber)) {
				return;
			}

			durationSkillManager.KillCharacterDurationSkill ();

			playerInput.IsSkillInUse (false, skillNumber);	
			ComponentCacher.Instance.PlayerBaseAttack.GetSkillData ();

			ReactiveNormalAttackEvent ();
		}				
	}
}
