/*
 * Turns on the player's magnet effect and passes the player transform to the static magnet ability
 * for a timed period. Deactivate hides the effect and passes null. The effect is started either by
 * Activate with the configured value or by a MAGNET pickup with the item's value. In both cases
 * the duration manager receives Deactivate as its end callback. The gold manager comes from the
 * player-spawned event, and a LOSE game state interrupts the effect and ends its timer.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Gameplay
{
    public class ActivePowerUpMagnet : ActivePowerUp
    {
        [SerializeField] private Image imageCooldown;
        [SerializeField] private GameObject magnetButton;

        private PlayerGoldManager playerGoldManager;

        private void Awake()
        {
            if (durationSkillManager == null)
            {
                durationSkillManager = (DurationSkillManager) FindObjectOfType(typeof(DurationSkillManager));
            }
        }
        
        private void Start()
        {
            // Subscribed in Start. OnDestroy removes all three; OnSceneDestroy only the gotItem handler.
            GameplayItem.gotItem += GotItemCallback;
            GameStateManager.gameStateChanged += GameStateCallback;
            GameStateManager.onPlayerSpawned += OnPlayerSpawned;
        }

        private void OnPlayerSpawned(PlayerComponents playerComponents)
        {
            // Each spawn replaces the reference, so the effect is shown on the gold manager of the
            // most recently spawned player.
            playerGoldManager = playerComponents.PlayerGoldManager;
        }

        private void OnDestroy()
        {
            GameplayItem.gotItem -= GotItemCallback;
            GameStateManager.gameStateChanged -= GameStateCallback;
            GameStateManager.onPlayerSpawned -= OnPlayerSpawned;
        }

        private void GotItemCallback(EGameplayItem item, float value)
        {
            if (item != EGameplayItem.MAGNET)
                return;
            playerGoldManager.magnetEffect.SetActive(true);
            durationSkillManager.MakeDurationEffect(EGameplayItem.MAGNET, skillIcon, value, Deactivate);
            // The ability receives the player transform here; Deactivate and SuddenInterrupt pass
            // null instead.
            PlayerGoldManager.InvokeMagetAbility(ComponentCacher.PlayerTrans);
        }

        public override void Activate()
        {
            base.Activate();
            playerGoldManager.magnetEffect.SetActive(true);
            durationSkillManager.MakeDurationEffect(EGameplayItem.MAGNET, skillIcon, PowerUpValue, Deactivate);
            PlayerGoldManager.InvokeMagetAbility(ComponentCacher.PlayerTrans);
        }

        public override void Deactivate()
        {
            base.Deactivate();
            playerGoldManager.magnetEffect.SetActive(false);
            PlayerGoldManager.InvokeMagetAbility(null);
        }

        public override void SuddenInterrupt()
        {
            base.SuddenInterrupt();
            Deactivate();
            PlayerGoldManager.InvokeMagetAbility(null);
        }

        public override void OnSceneDestroy()
        {
            base.OnSceneDestroy();
            GameplayItem.gotItem -= GotItemCallback;
        }

        private void GameStateCallback(GameState state)
        {
            // Only a loss interrupts the magnet; other state changes leave a running effect alone.
            if (state != GameState.LOSE)
                return;
            SuddenInterrupt();
            // The interrupt has already deactivated, so the running MAGNET duration is removed as
            // well.
            durationSkillManager.KillPowerUpDurationSKill(EGameplayItem.MAGNET);
        }
    }
}
