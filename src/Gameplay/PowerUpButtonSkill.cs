/*
 * A gameplay button for a bought power-up. SetButtonPowerUpView sets it up from the power-up data
 * with its item, icon, cooldown in seconds and trigger callback, then shows it. A press passes the
 * power-up to the callback and takes one from the bought count. The button is hidden when none are
 * left; otherwise a cooldown follows, blocking presses through isAvailable. During the cooldown an
 * image fill tweens from 1 to 0 and a text counts down the seconds, and the tween's completion
 * re-enables the button.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Gameplay
{
    public class PowerUpButtonSkill : MonoBehaviour
    {
        [SerializeField] private EPowerUp powerUp;
        [SerializeField] private Image icon;
        [SerializeField] private PowerUpShower powerUpShower;
        [SerializeField] private Image imgCooldown;
        [SerializeField] private Text txtCooldown;

        private int cooldown;
        private PowerUpItem powerUpItem;
        private bool isAvailable;

        /// <summary>
        /// SetButtonPowerUpView replaces this no-op with its argument, which can be null, so the
        /// trigger checks for null before calling.
        /// </summary>
        private Action<EPowerUp> onTriggerPowerUp = delegate { };

        private Tweener imgCooldownTweener;
        private IEnumerator txtCooldownCoroutine;

        public void SetButtonPowerUpView(EPowerUp powerUp, Action<EPowerUp> onPowerUpTrigger = null)
        {
            powerUpItem = ScriptableObjectData.ManualPowerUpData.GetPowerUpItem(powerUp);
            this.powerUp = powerUp;
            powerUpShower.PowerUp = powerUp;
            icon.sprite = ScriptableObjectData.ManualPowerUpData.GetPowerUpGameplayItem(powerUp);
            cooldown = powerUpItem.cooldown;
            onTriggerPowerUp = onPowerUpTrigger;
            isAvailable = true;
            gameObject.name = powerUp.ToString();
            gameObject.SetActive(true);
        }

        public void OnTriggerPowerUp()
        {
            if (!IsAvailable())
            {
                return;
            }

            // Cleared before the callback runs, so a second press during the callback or the
            // cooldown is ignored.
            isAvailable = false;

            if (onTriggerPowerUp != null)
            {
                onTriggerPowerUp(powerUp);
            }

            GameInit.Instance.GameDataManager.BoughtPowerUpData.ModifyPowerUpItem(powerUp, -1);
            var value = GameInit.Instance.GameDataManager.BoughtPowerUpData.GetPowerUpItemValue(powerUp);
            // E.g. with 1 left, the count drops to 0 and the button hides without a cooldown;
            // isAvailable stays false until SetButtonPowerUpView runs again.
            if (value <= 0)
            {
                gameObject.SetActive(false);
                return;
            }

            DoButtonCooldownEffect();
        }

        protected virtual bool IsAvailable()
        {
            return isAvailable;
        }

        private void DoButtonCooldownEffect()
        {
            // Stops any earlier fill tween and countdown, so only one of each drives the image and
            // text.
            if (imgCooldownTweener != null)
            {
                imgCooldownTweener.Kill();
            }

            if (txtCooldownCoroutine != null)
            {
                StopCoroutine(txtCooldownCoroutine);
            }

            imgCooldown.fillAmount = 1f;
            imgCooldown.gameObject.SetActive(true);
            // The tween runs over cooldown seconds, e.g. 5 takes the fill from 1 to 0 in 5 s; its
            // completion hides the image and allows presses again.
            imgCooldownTweener = imgCooldown.DOFillAmount(0, cooldown).OnComplete(OnCompleleCooldown);

            txtCooldownCoroutine = DoTxtCooldownCoroutine();
            StartCoroutine(txtCooldownCoroutine);
        }

        private void OnCompleleCooldown()
        {
            imgCooldown.gameObject.SetActive(false);
            isAvailable = true;
        }

        private IEnumerator DoTxtCooldownCoroutine()
        {
            // With a cooldown of 5, the text shows 5 and then 4, 3, 2, 1, 0 one second apart,
            // separately from the fill tween.
            var duration = cooldown;
            txtCooldown.text = duration.ToString();
            WaitForSeconds waitTime = new WaitForSeconds(1);

            while (duration > 0)
            {
                yield return waitTime;
                duration--;
                txtCooldown.text = duration.ToString();
            }
        }
        /// <summary>
        /// False once the button has hidden itself at a zero count, or when any parent is inactive.
        /// </summary>
        public bool IsActive()
        {
            return gameObject.activeInHierarchy;
        }
    }
}
