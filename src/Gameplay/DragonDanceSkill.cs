/*
 * Drives a pair of dragon controllers as a skill. Awake calls Init on both dragons before any
 * activation can happen, and subscribes to game-state changes until OnDestroy. Triggering the
 * skill sets the shared strike flag, activates both dragons and plays a sound. Every end path
 * deactivates both dragons and clears the flag.
 */
using UnityEngine;

namespace Gameplay
{
	public class DragonDanceSkill : CharacterSkill
	{		
		[SerializeField]
		private DragonController dragon1;

		[SerializeField]
		private DragonController dragon2;

		[SerializeField]
		private AudioSource asSFXDragon;

		public PlayerHealth playerHealth;
		
		protected override void Awake ()
		{
			base.Awake ();
			GameStateManager.gameStateChanged += GameStateCallback;
			dragon1.Init ();
			dragon2.Init ();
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
				InvokeDragons ();
				if (SoundManager.soundOn) {
					asSFXDragon.Play ();	
				}
			}
		}
		
		private void InvokeDragons ()
		{
			StickmanController.isStrikeHit = true;
			dragon1.ActivateDragon ();
			dragon2.ActivateDragon ();
		}
		
		protected override void DeactiveSkill ()
		{
			base.DeactiveSkill ();
			dragon1.DeactivateDragon ();
			dragon2.DeactivateDragon ();
			StickmanController.isStrikeHit = false;
		}
		
		private void GameStateCallback (GameState state)
		{
			switch (state) {
			case GameState.LOSE:
			case GameState.COMEINPORTAL:
			case GameState.FINISHBOSS:
				// This stops only coroutines started on this component. The dragons' own
				// coroutines are stopped by their DeactivateDragon calls.
				StopAllCoroutines ();
				SuddenInterruptSkill ();
				dragon1.DeactivateDragon ();
				dragon2.DeactivateDragon ();
				break;
			}
		}
		
		protected override void SuddenInterruptSkill ()
		{
			base.SuddenInterruptSkill ();
			StickmanController.isStrikeHit = false;
		}

		protected override void SilentShoutCallback (float duration)
		{
			if (!playerInput.IsUsingSpecificSkill (skillNumber)) {
				return;
			}

			durationSkillManager.KillCharacterDurationSkill ();

			dragon1.DeactivateDragon ();
			dragon2.DeactivateDragon ();

			playerInput.IsSkillInUse (false, skillNumber);
			StickmanController.isStrikeHit = false;
		}
	}
}
