/*
 * Runs the player's base attack as a CharacterSkill whose cooldown lives in imageCooldown's fill
 * amount, and the attack is ready only when the fill is exactly 0. Game state changes arrive
 * through the static GameStateManager event. START and COMEINPORTAL reload the skill data, a boss
 * explosion attaches the attack listener to playerInput, and a finished boss detaches it.
 */
using DG.Tweening;
using Gameplay;
using UnityEngine;
using UnityEngine.Events;

namespace Gameplay
{
    public class PlayerBaseAttack : CharacterSkill
    {
        [SerializeField]
        private GameObject impacter;
        Tweener tweenerCooldown;

        protected override void Awake()
        {
            base.Awake();
            // The handler is on a static event, so OnDestroy must remove it or the event keeps a
            // reference to the destroyed object.
            GameStateManager.gameStateChanged += GameStateCallback;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            GameStateManager.gameStateChanged -= GameStateCallback;
        }

        void GameStateCallback(GameState gameState)
        {
            switch (gameState)
            {
                // START shares the COMEINPORTAL branch and reloads the skill data.
                case GameState.START:
                case GameState.COMEINPORTAL:
                    GetSkillData();
                    break;
                case GameState.BOSSEXPLOSE:
                    SetPlayerAttackListener();
                    break;
                case GameState.FINISHBOSS:
                    playerInput.RemoveCharacterAttackListener();
                    break;
            }
        }
	
        private void BaseAttack()
        {
            if (CheckForValidToAttack())
            {
                playerInput.HitAttack();
            }
        }

        public bool CheckForValidToAttack()
        {
            return imageCooldown.fillAmount == 0;
        }

        public override void ShowCooldownUI()
        {
            imageCooldown.fillAmount = 1f;
            // The fill drains from 1 to 0 over cooldown seconds, and CheckForValidToAttack returns
            // true only once the tween reaches 0.
            tweenerCooldown = imageCooldown.DOFillAmount(0f, cooldown);
        }

        public void SetPlayerAttackListener()
        {
            playerInput.AddCharacterAttackListener(BaseAttack);
        }

        public void OverrideAttackCooldown(float tempCD)
        {
            // The new value takes effect on the next ShowCooldownUI call. A tween that is already
            // running keeps its old duration.
            cooldown = tempCD;
        }

        public void LockBaseAttack(bool isLocked)
        {
            if (isLocked)
            {
                // A fill of 1 blocks attacks, and killing the tween stops the fill from draining
                // back to 0 while the attack is locked.
                imageCooldown.fillAmount = 1;
                if (tweenerCooldown != null)
                {
                    tweenerCooldown.Kill();
                }
            }
            else
            {
                imageCooldown.fillAmount = 0;
            }
        }

        public override void MakeDamage()
        {
            base.MakeDamage();

            impacter.SetActive(true);
        }
    }
}
