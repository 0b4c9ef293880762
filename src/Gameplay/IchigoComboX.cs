/*
 * Runs a hero skill that holds the hero in the air, plays an attack animation, turns on a
 * close-range impacter and launches a single X-shaped projectile. OnTriggerSkill starts the cast
 * and sets the skill-in-use flag. MakeDamage and LaunchProjectTileX are public steps of the cast,
 * and FinishCastingSkill restores gravity and clears the flag. The game-state handler does the
 * same cleanup, and also stops the sound, when play moves to a state that ends the cast early.
 */
using System;
using Gameplay.Combat;
using Gameplay.Projectile;
using UnityEngine;

namespace Gameplay
{
	public class IchigoComboX : CharacterSkill
	{
		[SerializeField]
		private SkillImpacter impacter;

		[SerializeField]
		private Projectile.Projectile projectileX;


		[SerializeField] private Transform launchPos;

		[SerializeField]
		private float speed;

		[SerializeField]
		private float timeLife;

		protected override void Awake ()
		{
			base.Awake ();
			// Replaces the prefab reference with one instance that every cast reuses. Launching
			// again while that instance is still flying restarts it.
			projectileX = Instantiate (projectileX);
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
				// Each of these states cancels a cast. The states above do nothing, and any other
				// value throws.
				case GameState.KILLEDBOSS:
				case GameState.COMEINPORTAL:
				case GameState.COMEOUTPORTAL:
				case GameState.SWITCHSTAGE:
				case GameState.BOSSEXPLOSE:
				case GameState.FINISHBOSS:
				case GameState.CLEARSTAGE:
					playerInput.IsSkillInUse(false, skillNumber);
					playerComponents.PlayerMovement.SetNormalGravityMultiplier (1);
					SoundManager.StopSound (mainSound);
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
				playerAnimator.SetTrigger (HashAnim.skill1HashAnim);
				// Zero gravity plus zero vertical velocity keeps the hero at its current height
				// for the whole cast.
				playerComponents.PlayerMovement.SetNormalGravityMultiplier (0);
				playerComponents.PlayerMovement.Velocity =
					new Vector2 (playerComponents.PlayerMovement.Velocity.x, 0);
				PlayMainSound ();
			}

		}

		public override void MakeDamage ()
		{
			impacter.SetActive (true);
		}

		public void LaunchProjectTileX ()
		{
			projectileX.Launch (launchPos.position, Vector2.right, speed, timeLife);
		}

		public override void FinishCastingSkill ()
		{
			base.FinishCastingSkill ();
			playerComponents.PlayerMovement.SetNormalGravityMultiplier (1);
			playerInput.IsSkillInUse (false, skillNumber);
		}
	}
}
