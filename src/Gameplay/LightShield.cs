/*
 * Invulnerability shield skill. A trigger that passes IsAvailable runs the base trigger, shows
 * shieldEffect and sets CanBeHit false, and the end of the duration effect hides the shield and
 * restores hits. Portal entry, rebirth and a silent shout end it early.
 */
using UnityEngine;

namespace Gameplay
{
    public class LightShield : CharacterSkill
    {
        // Object Manage
        public PlayerHealth playerHealth;
        public GameObject shieldEffect;

        protected override void Awake()
        {
            base.Awake();
            // This is a second handler on the same event. UpdateSkillState was added first in
            // base.Awake, so it runs before GameStateCallback.
            GameStateManager.gameStateChanged += GameStateCallback;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            GameStateManager.gameStateChanged -= GameStateCallback;
        }

        protected override void OnTriggerSkill()
        {
            // Ignores presses while any skill is in use or this cooldown is running.
            if (!IsAvailable()) return;
            base.OnTriggerSkill();
            ActiveShield();
        }
        
        private void ActiveShield()
        {
            shieldEffect.SetActive(true);
            playerComponents.Stat.CanBeHit = false;
        }

        protected override void DeactiveSkill()
        {
            base.DeactiveSkill();
            shieldEffect.SetActive(false);
            playerComponents.Stat.CanBeHit = true;
        }

        private void GameStateCallback(GameState state)
        {
            switch (state)
            {
                case GameState.COMEINPORTAL:
                    // Stopping all coroutines here also kills the countdown text. A shield still
                    // up is taken down as DeactiveSkill does, hits included.
                    StopAllCoroutines();
                    SuddenInterruptSkill();
                    if (shieldEffect.activeSelf) playerComponents.Stat.CanBeHit = true;
                    shieldEffect.SetActive(false);
                    break;
                // Same as portal entry. The base handler has already run and set isReady true, so
                // the skill is usable again with an empty fill.
                case GameState.REBORN:
                    StopAllCoroutines();
                    SuddenInterruptSkill();
                    if (shieldEffect.activeSelf) playerComponents.Stat.CanBeHit = true;
                    shieldEffect.SetActive(false);
                    break;
            }
        }

        /// <summary>
        /// Acts only while this slot is in use. It ends the duration effect and undoes the shield
        /// here, without the end-of-skill explosion. The cooldown keeps running, so isReady stays
        /// false until the tween completes.
        /// </summary>
        protected override void SilentShoutCallback(float duration)
        {
            if (!playerInput.IsUsingSpecificSkill(skillNumber))
            {
                return;
            }
            durationSkillManager.KillCharacterDurationSkill();
            shieldEffect.SetActive(false);
            playerInput.IsSkillInUse(false, skillNumber);
            playerComponents.Stat.CanBeHit = true;
        }
    }
}
