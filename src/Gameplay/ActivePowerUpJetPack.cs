/*
 * Flies the player forward until their x position reaches PowerUpValue, then ends the skill and
 * destroys itself. SetActiveTheSkill polls for the player components and subscribes to game state
 * changes, so entering PLAY calls Activate. Activate runs DoJetpack: it locks control, waits half
 * a second, makes the player ignore hits, raises the speed, shows the effect and switches to the
 * fly state. Once the target x is reached, StopFlying calls Deactivate, which undoes these changes
 * and destroys the effect and this object. SuddenInterrupt undoes the same changes but keeps both
 * objects.
 */
using System.Collections;
using UnityEngine;

namespace Gameplay
{
    public class ActivePowerUpJetpack : ActivePowerUp, IActivePowerUpSkill
    {
        public Transform jetpackEffect;
        public float speedFactor;
        private GameStateManager gameStateManager;
        private PlayerHealth playerHealth;

        private PlayerInput playerInput;
        private AudioSource asSFXJetpack;

        private StickmanController stickmanController;
        private Transform playerTransform;

        public override void SetActiveTheSkill(PowerUpManager powerUpManager)
        {
            base.SetActiveTheSkill(powerUpManager);
            StartCoroutine(CacheComponent());
            GameStateManager.gameStateChanged += GameStateCallback;
            // The jetpack sound comes from an AudioSource on this same object.
            asSFXJetpack = GetComponent<AudioSource>();
        }

        public override void Activate()
        {
            base.Activate();
            StartCoroutine(DoJetpack());
        }
        
        private void ShowJetpackEffect()
        {
            // Parenting to the player keeps the effect moving with them; hero ids 2 and 5 get
            // their own offsets, and every other hero uses the default.
            jetpackEffect.parent = playerTransform;
            switch (ScriptableObjectData.GameplayConstructor.HeroID)
            {
                case 2:
                    jetpackEffect.localPosition = new Vector3(1.409f, 0.159f, 0);
                    break;
                case 5:
                    jetpackEffect.localPosition = new Vector3(1, 0.6f, 0);
                    break;
                default:
                    jetpackEffect.localPosition = new Vector3(1f, 0.75f, 0);
                    break;
            }
            jetpackEffect.gameObject.SetActive(true);
            if(SoundManager.soundOn)
                asSFXJetpack.Play();
        }

        public override void Deactivate()
        {
            base.Deactivate();
            stickmanController.EndFlyState();
            // Unsubscribing here stops a later PLAY state from starting the flight again.
            GameStateManager.gameStateChanged -= GameStateCallback;
            playerHealth.SetPlayerHitListener();
            gameStateManager.InvokeSpeedyEvent(1f, false);
            // Passing true reverses the false set in LockPlayerController.
            playerInput.SetLockControl(true);
            Destroy(jetpackEffect.gameObject);
            // This power-up is used once; Unity defers Destroy to the end of the frame, so
            // StopFlying can still stop the sound after this call.
            Destroy(gameObject);
        }

        public override void SuddenInterrupt()
        {
            base.SuddenInterrupt();
            // Stops the flight and restores control, speed and hits without destroying the effect
            // or this object, unlike Deactivate.
            StopAllCoroutines();
            playerHealth.SetPlayerHitListener();
            playerInput.SetLockControl(true);
            gameStateManager.InvokeSpeedyEvent(1f, false);
            GameStateManager.gameStateChanged -= GameStateCallback;
            stickmanController.EndFlyState();
        }

        public override void OnSceneDestroy()
        {
            base.OnSceneDestroy();
            GameStateManager.gameStateChanged -= GameStateCallback;
        }

        #region CACHE COMPONENT

        private IEnumerator CacheComponent()
        {
            // Polls every half second until the stickman controller is cached. The other
            // references are then read once, taking whatever the cache holds at that moment.
            while (stickmanController == null)
            {
                yield return new WaitForSeconds(0.5f);
                stickmanController = ComponentCacher.Instance.StickmanController;
            }
            gameStateManager = ComponentCacher.Instance.GameStateManager;
            playerHealth = ComponentCacher.Instance.PlayerHealth;
            playerTransform = ComponentCacher.PlayerTrans;
            playerInput = ComponentCacher.Instance.PlayerInput;
        }

        public void GameStateCallback(GameState state)
        {
            // Only a change to PLAY starts the flight; the handler stays subscribed until
            // Deactivate or SuddenInterrupt removes it.
            if (state != GameState.PLAY)
                return;
            Activate();
        }

        #endregion |END| CACHE COMPONENT |END|

        #region FLYING ABILITY

        private IEnumerator DoJetpack()
        {
            // Starts on a physics step before changing the player's state and input.
            yield return new WaitForFixedUpdate();
            LockPlayerController();
            yield return new WaitForSeconds(.5f);
            playerHealth.UnsetPlayerHitListener();
            StickmanController.BladeNumber = 1;
            gameStateManager.InvokeSpeedyEvent(speedFactor, false);
            MakePlayerFly();

            // PowerUpValue is a target world x, checked each physics step; e.g. with 200 and the
            // player at x 50, flight goes on until x reaches 200, and a player already past it
            // stops at once.
            while (playerTransform.position.x < PowerUpValue)
            {
                yield return new WaitForFixedUpdate();
            }

            StopFlying();
        }

        private void LockPlayerController()
        {
            // The none state stops normal movement during the half-second wait before take-off.
            stickmanController.CurrentState = stickmanController.noneState;
            playerInput.SetLockControl(false);
        }

        private void MakePlayerFly()
        {
            ShowJetpackEffect();
            stickmanController.ToFlyState();
            // The magnet ability follows the player during flight; StopFlying passes null to end
            // it.
            PlayerGoldManager.InvokeMagetAbility(ComponentCacher.PlayerTrans);
        }

        private void StopFlying()
        {
            Deactivate();
            asSFXJetpack.Stop();
            stickmanController.ExploseOnEndSkill();
            PlayerGoldManager.InvokeMagetAbility(null);
        }

        #endregion
    }
}
