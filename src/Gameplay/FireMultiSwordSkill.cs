/*
 * While active, sends the player's attack input to FireMultiSword, which plays one of two sword
 * animations and picks the run or jump attack state. FireSwordCallback2, a public entry point,
 * then launches pooled bullets from each fire point. triggerFlag keeps that launch to once until
 * SetTriggerFlag(false) clears the flag. OnTriggerSkill installs the listener and a shorter base
 * attack cooldown. DeactiveSkill, SuddenInterruptSkill, SilentShoutCallback and the game state
 * handler each remove the listener and call GetSkillData, but they differ in whether they restore
 * the base attack listener. Portal, reborn and boss-finish states also hide every bullet.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Gameplay
{
    public class FireMultiSwordSkill : CharacterSkill
    {
        /// <summary>
        /// A bullet is free while its GameObject is inactive.
        /// </summary>
        public List<MultiSwordBullet> listMultiSwordBullet;
        /// <summary>
        /// The world position of each point sets where a bullet starts, and its local position is
        /// passed to SetMoveRotation.
        /// </summary>
        public List<Transform> listPositionFireBullet;

        public List<AudioSource> asSFXMultiBlade;

        public PlayerMovement playerMovement;
        public PlayerBaseAttack playerBaseAttack;
        public Animator anim;

        /// <summary>
        /// Blocks repeated launches until SetTriggerFlag resets it.
        /// </summary>
        private bool triggerFlag;

        /// <summary>
        /// Passed to OverrideAttackCooldown while the skill is on.
        /// </summary>
        [Header("Override Attack Cooldown")]
        [SerializeField] private float overrideBaseAttackCooldown = 0.2f;

        /// <summary>
        /// Hashed once so that each attack sets its trigger by id.
        /// </summary>
        private int fireSword1Clip = Animator.StringToHash("Fire Sword 1");
        private int fireSword2Clip = Animator.StringToHash("Fire Sword 2");
        
        protected override void Awake()
        {
            base.Awake();
            GenerateSword();
            GameStateManager.gameStateChanged += GameStateCallback;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            GameStateManager.gameStateChanged -= GameStateCallback;
        }

        private void GenerateSword()
        {
            for (int i = 0; i < listMultiSwordBullet.Count; i++)
            {
                // Every pooled bullet is initialised in Awake, before any of them can fire.
                listMultiSwordBullet[i].InitBullet();
            }
        }

        protected override void OnTriggerSkill()
        {
            if (!IsAvailable()) return;
            
            base.OnTriggerSkill();
            
            // FireMultiSword now runs on each attack input until the listener is removed.
            playerInput.AddCharacterAttackListener(FireMultiSword);
            playerBaseAttack.OverrideAttackCooldown(overrideBaseAttackCooldown);
        }

        protected override void DeactiveSkill()
        {
            base.DeactiveSkill();
            playerInput.RemoveCharacterAttackListener();
            // Puts the normal attack handler back after this skill's listener is removed.
            playerBaseAttack.SetPlayerAttackListener();
            playerBaseAttack.GetSkillData();
        }

        private void GameStateCallback(GameState state)
        {
            switch (state)
            {
                case GameState.COMEINPORTAL:
                    SuddenInterruptSkill();
                    // COMEINPORTAL and REBORN restore the base attack listener after the
                    // interrupt; FINISHBOSS does not, and only hides the bullets.
                    playerBaseAttack.SetPlayerAttackListener();
                    StartCoroutine(DeactiveAllSword());
                    break;
                case GameState.REBORN:
                    SuddenInterruptSkill();
                    playerBaseAttack.SetPlayerAttackListener();
                    StartCoroutine(DeactiveAllSword());
                    break;
                case GameState.FINISHBOSS:
                    SuddenInterruptSkill();
                    StartCoroutine(DeactiveAllSword());
                    break;
            }
        }

        protected override void SuddenInterruptSkill()
        {
            base.SuddenInterruptSkill();
            playerInput.IsSkillInUse(false, skillNumber);
            playerInput.RemoveCharacterAttackListener();
            StopAllCoroutines();
            playerBaseAttack.GetSkillData();
        }

        IEnumerator DeactiveAllSword()
        {
            for (int i = 0; i < listMultiSwordBullet.Count; i++)
            {
                listMultiSwordBullet[i].gameObject.SetActive(false);
            }

            yield return new WaitForFixedUpdate();
        }

        private bool CheckForValidToHitAttack()
        {
            // This only defers to the base attack's check, so the same conditions gate both kinds
            // of attack.
            if (playerBaseAttack.CheckForValidToAttack())
            {
                return true;
            }

            return false;
        }

        public void FireMultiSword()
        {
            if (!CheckForValidToHitAttack())
            {
                return;
            }
            
            // Random.Range(1, 3) on ints gives 1 or 2, which chooses the animation. The value also
            // stays in the shared static BladeNumber.
            StickmanController.BladeNumber = Random.Range(1, 3);
            switch (StickmanController.BladeNumber)
            {
                case 1:
                    anim.SetTrigger(fireSword1Clip);
                    break;
                case 2:
                    anim.SetTrigger(fireSword2Clip);
                    break;
            }

            // A grounded attack uses the run attack state; an airborne one uses the jump attack
            // state.
            if (playerMovement.isGrounded)
            {
                stickmanController.CurrentState = stickmanController.runAttackState;
            }
            else
            {
                stickmanController.CurrentState = stickmanController.jumpAttackState;
            }
            playerBaseAttack.ShowCooldownUI();
        }

        public void FireSwordCallback2()
        {
            if (triggerFlag) return;

            // Strike data is set only on the first callback, together with the launch.
            StickmanController.isStrikeHit = true;
            FireMultiSwordBullets();
            triggerFlag = true;

            MakeSFXMultiBladeSound();
        }

        private void MakeSFXMultiBladeSound()
        {
            if (!SoundManager.soundOn) return;
            for (int i = 0; i < asSFXMultiBlade.Count; i++)
            {
                if (!asSFXMultiBlade[i].isPlaying)
                {
                    asSFXMultiBlade[i].Play();
                    break;
                }
            }
        }

        private void FireMultiSwordBullets()
        {
            // For each fire point, the first inactive bullet is placed and shown. When the pool
            // runs dry, the remaining points get nothing; for example, three points and two free
            // bullets launch two.
            for (int i = 0; i < listPositionFireBullet.Count; i++)
            {
                for (int j = 0; j < listMultiSwordBullet.Count; j++)
                {
                    if (!listMultiSwordBullet[j].gameObject.activeSelf)
                    {
                        listMultiSwordBullet[j].SetPosition(listPositionFireBullet[i].position);
                        listMultiSwordBullet[j].SetMoveRotation(listPositionFireBullet[i].localPosition);
                        listMultiSwordBullet[j].gameObject.SetActive(true);
                        break;
                    }
                }
            }
        }

        public void SetTriggerFlag(bool status)
        {
            triggerFlag = status;
        }
        
        protected override void SilentShoutCallback(float duration)
        {
            // Only acts while this skill is the one in use.
            if (!playerInput.IsUsingSpecificSkill(skillNumber))
            {
                return;
            }
            
            durationSkillManager.KillCharacterDurationSkill();
            playerInput.IsSkillInUse(false, skillNumber);
            // Unlike SuddenInterruptSkill, this also restores the base attack listener and does
            // not stop coroutines.
            playerInput.RemoveCharacterAttackListener();
            playerBaseAttack.SetPlayerAttackListener();
            playerBaseAttack.GetSkillData();
        }
    }
}
