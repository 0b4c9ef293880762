/*
 * Drives the pre-run power-up screen. Start plays the start button's "Play" animation at random
 * 2–5 s intervals for as long as the object lives. StartTheGame spends one stamina, copies the
 * selected pet ID into the gameplay constructor, locks the buttons, and fires startTheGame when
 * the stamina icon's scale tween ends. It then spends one of each carried passive power-up.
 * SetMainCharacterData separately adds the carried cooldown and health bonuses to
 * MainCharacterData.
 */
using System.Collections;
using System.Diagnostics;
using DG.Tweening;
using UnityEngine;
using Debug = UnityEngine.Debug;
using UnityEngine.Events;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Publish
{
    public class CanvasPowerUp : MenuCanvas
    {
        public UnityEvent startTheGame;
        public UnityEvent lockButton;
        public Image staminaImage;
        public Spine.Unity.SkeletonGraphic skeletonStartButton;
        
        private ManualPowerUpData manualPowerUpData;

        private void Awake()
        {
            manualPowerUpData = ScriptableObjectData.ManualPowerUpData;
        }
        
        private IEnumerator Start()
        {
            yield return new WaitForFixedUpdate();
            while (true)
            {
                // Waits a random 2 to 5 seconds between plays. Clearing the tracks first makes
                // each play start fresh instead of queuing behind an earlier one.
                yield return new WaitForSeconds(Random.Range(2f, 5f));
                skeletonStartButton.AnimationState.ClearTracks();
                skeletonStartButton.AnimationState.AddAnimation(0, "Play", false, 0);
            }
        }


        public void SetMainCharacterData()
        {
            if (GameInit.Instance.GameDataManager.BoughtPowerUpData.IsCarryPowerUp(EPowerUp.REDUCECOOLDOWN))
            {
                // The bonus is added with += rather than assigned, so each call stacks another
                // bonus onto MainCharacterData.
                ScriptableObjectData.MainCharacterData.ReduceCoolDownFactor +=
                    manualPowerUpData.GetPowerUpValue(EPowerUp.REDUCECOOLDOWN);
                GameInit.Instance.DailyQuestManager.ReportData(EDailyQuest.USEPOWERUP, 1);
            }
            
            if (GameInit.Instance.GameDataManager.BoughtPowerUpData.IsCarryPowerUp(EPowerUp.PLUSHEALTH))
            {
                // The cast truncates the configured value. For example, 2.7 adds 2 health.
                ScriptableObjectData.MainCharacterData.Health +=
                    (int) manualPowerUpData.GetPowerUpValue(EPowerUp.PLUSHEALTH);
                GameInit.Instance.DailyQuestManager.ReportData(EDailyQuest.USEPOWERUP, 1);
            }
        }

        protected override void InvokeCanvasCallback(EMenuCanvas canvas)
        {
            if (thisCanvas == canvas)
            {
                if (!isShowing)
                {
                    isShowing = true;
                    Invoke(HashAnim.showCanvas, delayShow);
                }
            }
            else
            {
                if (isShowing)
                {
                    HideCanvas();
                    isShowing = false;
                }
            }
        }

        public void StartTheGame()
        {
            int staminaConsume = 1;
            // With no stamina, the method returns without locking buttons or spending anything.
            if (!GameInit.Instance.GameDataManager.PlayerInGameAsset.IsAssetAvailable(AssetId.STAMINA_ID,
                staminaConsume)) return;
            GameInit.Instance.GameDataManager.PlayerInGameAsset.ModifyAsset(AssetId.STAMINA_ID, -staminaConsume);
            ScriptableObjectData.GameplayConstructor.PetID =
                GameInit.Instance.GameDataManager.SelectedPlayCharacter.PetID;
            lockButton.Invoke();
            staminaImage.DOFade(0f, 0.3f).SetDelay(0.2f);
            // startTheGame fires only when the 0.6 s scale tween completes. The fade, delayed 0.2
            // s and lasting 0.3 s, has already ended at 0.5 s.
            staminaImage.rectTransform
                .DOScale(1.2f, 0.6f)
                .OnComplete(() => { startTheGame.Invoke(); });
            SoundManager.Instance.DoFadeCurrentMenuMusic(0, 2f, 2.5f);
            SoundManager.Instance.MakeSFXUISound(ESFXUI.NOTIFICATION);

            
            // The power-ups are spent right away, before the startTheGame event fires at the end
            // of the tween.
            ConsumePassivePowerup();
        }

        /// <summary>
        /// Removes one from each carried passive power-up's count. JETPACK is spent here too,
        /// although SetMainCharacterData applies no value for it.
        /// </summary>
        private void ConsumePassivePowerup()
        {
            if (GameInit.Instance.GameDataManager.BoughtPowerUpData.IsCarryPowerUp(EPowerUp.PLUSHEALTH))
            {
                GameInit.Instance.GameDataManager.BoughtPowerUpData.ModifyPowerUpItem(EPowerUp.PLUSHEALTH, -1);
            }

            if (GameInit.Instance.GameDataManager.BoughtPowerUpData.IsCarryPowerUp(EPowerUp.REDUCECOOLDOWN))
            {
                GameInit.Instance.GameDataManager.BoughtPowerUpData.ModifyPowerUpItem(EPowerUp.REDUCECOOLDOWN, -1);
            }

            if (GameInit.Instance.GameDataManager.BoughtPowerUpData.IsCarryPowerUp(EPowerUp.JETPACK))
            {
                GameInit.Instance.GameDataManager.BoughtPowerUpData.ModifyPowerUpItem(EPowerUp.JETPACK, -1);
            }
        }

        private void OnEnable()
        {
            UnityEngine.Debug.Log("post_show_banner===============");

            // Paired with the call in OnDisable, so the call is made each time this canvas is
            // enabled and undone when it is disabled.
            CcClass.post_show_banner(0, 0);
        }

        private void OnDisable()
        {
            UnityEngine.Debug.Log("post_hind_banner===============");
            CcClass.post_hind_banner(0, 0);
        }
    }
}
