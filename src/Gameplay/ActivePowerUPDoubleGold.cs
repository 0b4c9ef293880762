/*
 * Doubles gold gain for a timed period by setting the player gold manager's runtime bonus factor
 * to 2, and Deactivate sets it back to 1. The timed effect is started either by pressing the
 * power-up, which calls Activate with the configured value, or by picking up a DUALGOLD item,
 * which passes the item's value. The duration manager receives Deactivate as its end callback. The
 * gold manager reference is not available at once and is polled from the component cache.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Gameplay
{
    public class ActivePowerUpDoubleGold : ActivePowerUp
    {
        [SerializeField] private Image imageCooldown;
        [SerializeField] private GameObject doubleGoldButton;

        private PlayerGoldManager playerGoldManager;

        private void Awake()
        {
            // Subscribed in Awake and removed in OnDestroy, so pickups reach this object for its
            // whole lifetime.
            GameplayItem.gotItem += GotItemCallback;
            if (durationSkillManager == null)
            {
                durationSkillManager = (DurationSkillManager) FindObjectOfType(typeof(DurationSkillManager));
            }

            StartCoroutine(CacheComponent());
        }

        private void OnDestroy()
        {
            GameplayItem.gotItem -= GotItemCallback;
        }

        private void GotItemCallback(EGameplayItem item, float value)
        {
            if (item != EGameplayItem.DUALGOLD)
                return;
            durationSkillManager.MakeDurationEffect(EGameplayItem.DUALGOLD, skillIcon, value, Deactivate);
        }
        
        public override void SetActiveTheSkill(PowerUpManager powerUpManager)
        {
            base.SetActiveTheSkill(powerUpManager);
        }

        private IEnumerator CacheComponent()
        {
            // Checks every half second and stops polling as soon as the cache returns a gold
            // manager.
            while (playerGoldManager == null)
            {
                yield return new WaitForSeconds(0.5f);
                playerGoldManager = ComponentCacher.Instance.PlayerGoldManager;
            }
        }

        public override void Activate()
        {
            base.Activate();
            durationSkillManager.MakeDurationEffect(EGameplayItem.DUALGOLD, skillIcon, PowerUpValue, Deactivate);
            playerGoldManager.RuntimeBonusFactor = 2;
        }

        public override void Deactivate()
        {
            base.Deactivate();
            playerGoldManager.RuntimeBonusFactor = 1f;
        }

        public override void SuddenInterrupt()
        {
            base.SuddenInterrupt();
            Deactivate();
        }

        public override void OnSceneDestroy()
        {
            base.OnSceneDestroy();
        }
    }
}
