/*
 * Runs a hero skill that hides the hero, makes it unhittable and shows a screen-wide slash effect
 * for the length of the cast. The slash object is moved under the main camera in Awake so it stays
 * centred on screen. OnTriggerSkill turns the effect on and freezes vertical movement, and
 * FinishCastingSkill undoes each of those changes. The game-state handler undoes them too when the
 * cast is cut short.
 */
using System;
using UnityEngine;

namespace Gameplay
{
	public class IchigoSlash : CharacterSkill
	{
		[SerializeField]
		private GameObject slasher;

		[SerializeField] private MeshRenderer characterRenderer;

		protected override void Awake ()
		{
			base.Awake ();

			// Re-parents the slasher under the main camera and centres it in x and y while keeping
			// its own depth. A main camera must exist when Awake runs.
			slasher.transform.SetParent (Camera.main.transform);
			slasher.transform.localPosition = new Vector3 (0, 0, slasher.transform.localPosition.z);

			GameStateManager.gameStateChanged += GameStateManagerOnGameStateChanged;
		}

		protected override void OnDestroy ()
		{
			base.OnDestroy ();
			GameStateManager.gameStateChanged -= GameStateManagerOnGameStateChanged;
		}

		private void GameStateManagerOnGameStateChanged (GameState gameState)
		{
			switch (gameState)
			{
				case GameState.START:
					break;
				case GameState.PAUSE:
					break;
				case GameState.RESTART:
					break;
				case GameState.RESUME:
					break;
				case GameState.INVOKEBOSS:
					break;
				case GameState.REBORN:
					break;
				case GameState.LOSE:
				case GameState.KILLEDBOSS:
				case GameState.COMEINPORTAL:
				case GameState.COMEOUTPORTAL:
				case GameState.SWITCHSTAGE:
				case GameState.BOSSEXPLOSE:
				case GameState.FINISHBOSS:
				// Any other state leaves the cast alone, and an unknown value throws.
				case GameState.CLEARSTAGE:
					// Hides the slasher and restores the hero's look, hits and gravity if a state
					// change cuts the cast short.
					if (slasher.activeSelf) playerComponents.PlayerHealth.CanBeHit = true;
					slasher.SetActive (false);
					playerInput.IsSkillInUse(false, skillNumber);
					characterRenderer.enabled = true;
					playerComponents.PlayerMovement.SetNormalGravityMultiplier (1);
					break;
				default:
					throw new ArgumentOutOfRangeException(nameof(gameState), gameState, null);
			}
		}

		protected override void OnTriggerSkill ()
		{
			if (IsAvailable ())
			{
				// The cooldown starts at the moment of casting, not when the cast ends.
				isReady = false;
				ShowCooldownUI ();
				playerInput.IsSkillInUse (true, skillNumber);
				playerComponents.PlayerController.CurrentState = playerComponents.PlayerController.noneState;
				slasher.SetActive (true);
				// The hero is hidden and cannot be hit while the slasher is showing.
				playerComponents.PlayerHealth.CanBeHit = false;
				characterRenderer.enabled = false;
				// Zero gravity plus zero vertical velocity keeps the hero at its current height
				// for the whole cast.
				playerComponents.PlayerMovement.SetNormalGravityMultiplier (0);

				playerComponents.PlayerMovement.Velocity =
					new Vector2 (playerComponents.PlayerMovement.Velocity.x, 0);
				PlayMainSound ();
			}

		}

		public override void FinishCastingSkill ()
		{
			base.FinishCastingSkill ();
			slasher.SetActive (false);
			playerInput.IsSkillInUse (false, skillNumber);
			// Restores hits, gravity and visibility in the reverse order the cast set them. Every
			// change made in OnTriggerSkill is undone here.
			playerComponents.PlayerHealth.CanBeHit = true;
			playerComponents.PlayerMovement.SetNormalGravityMultiplier (1);
			characterRenderer.enabled = true;
		}
	}
}
