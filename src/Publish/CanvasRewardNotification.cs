/*
 * Shows a pending reward held in NotificationManager.Instance.notificationRewardData and grants it
 * when the panel is closed. ActivateRewardPanel runs on Start and whenever the application regains
 * focus, so a reward set while the app was in the background appears on return. ClosePanel grants
 * by reward key and then clears the key and value, so the same reward is not shown or granted
 * again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Publish
{
    public class CanvasRewardNotification : MonoBehaviour
    {
        [SerializeField] private Image rewardIcon;
        [SerializeField] private Text rewardValue;
        [SerializeField] private CanvasGroup canvasGroup;
        [SerializeField] private CanvasAsset canvasAsset;

        /// <summary>
        /// Used to refresh the pet screen's material display after a pet material is granted.
        /// </summary>
        [SerializeField] private CanvasPet canvasPet;

        private void Start()
        {
            ActivateRewardPanel();
        }

        /// <summary>
        /// Input is enabled first and taken away again when the key is empty or "Sale Off", or when
        /// any step throws. The icon sprite is loaded from Resources using the reward key as the
        /// file name.
        /// </summary>
        public void ActivateRewardPanel()
        {
            ActivatePanel();

            try
            {
                var rewardKey = NotificationManager.Instance.notificationRewardData.RewardKey;
                if (string.IsNullOrEmpty(rewardKey) || rewardKey == "Sale Off")
                {
                    DeactivatePanel();
                    return;
                }

                rewardIcon.sprite =
                    Resources.Load<Sprite>("Texture/Reward Notification/" +
                                           NotificationManager.Instance.notificationRewardData.RewardKey);
                rewardIcon.SetNativeSize();

                var animator = GetComponent<Animator>();
                animator.enabled = true;
                animator.Play(HashAnim.showCanvas);

                // Shows the amount with an "x" prefix, e.g. a value of 50 shows "x50".
                rewardValue.text = string.Format("x{0}",
                    NotificationManager.Instance.notificationRewardData.RewardValue);
            }
            catch
            {
                DeactivatePanel();
            }
        }

        /// <summary>
        /// Gold and stamina are granted whenever their keys are set. A material key grants only
        /// while GetPetData for that case reports the pet as not Available; otherwise the panel is
        /// hidden without granting. Keys with no case grant nothing but are still cleared below.
        /// </summary>
        public void ClosePanel()
        {
            GetComponent<Animator>().Play(HashAnim.hashHideCanvas);

            switch (NotificationManager.Instance.notificationRewardData.RewardKey)
            {
                case "Gold":
                    GameInit.Instance.GameDataManager.PlayerInGameAsset.ModifyAsset(AssetId.GOLD_ID,
                        NotificationManager.Instance.notificationRewardData.RewardValue,
                        isAnimating: true);
                    break;
                case "Stamina":
                    GameInit.Instance.GameDataManager.PlayerInGameAsset.ModifyAsset(AssetId.STAMINA_ID,
                        NotificationManager.Instance.notificationRewardData.RewardValue, isAnimating: true);
                    break;
                case "Material Headstone":
                    if (!GameInit.Instance.GameDataManager.GetPetData(1).Available)
                    {
                        GameInit.Instance.GameDataManager.PlayerInGameAsset.HeadstoneMaterial +=
                            NotificationManager.Instance.notificationRewardData.RewardValue;
                        canvasPet.PresentMaterialValue();
                        canvasPet.PresentMaterialAsset((int) EPetMaterial.HEADSTONE);
                    }
                    else
                        DeactivatePanel();

                    break;
                case "Material Dog Bone":
                    if (!GameInit.Instance.GameDataManager.GetPetData(2).Available)
                    {
                        GameInit.Instance.GameDataManager.PlayerInGameAsset.DogBoneMaterial +=
                            NotificationManager.Instance.notificationRewardData.RewardValue;
                        canvasPet.PresentMaterialValue();
                        canvasPet.PresentMaterialAsset((int) EPetMaterial.DOGBONE);
                    }
                    else
                        DeactivatePanel();

                    break;
                case "Material Hot Dog":
                    if (!GameInit.Instance.GameDataManager.GetPetData(3).Available)
                    {
                        GameInit.Instance.GameDataManager.PlayerInGameAsset.HotdogMaterial +=
                            NotificationManager.Instance.notificationRewardData.RewardValue;
                        canvasPet.PresentMaterialValue();
                        canvasPet.PresentMaterialAsset((int) EPetMaterial.HOTDOG);
                    }
                    else
                        DeactivatePanel();

                    break;
                case "Material Fire Tail":
                    if (!GameInit.Instance.GameDataManager.GetPetData(4).Available)
                    {
                        GameInit.Instance.GameDataManager.PlayerInGameAsset.FireTailMaterial +=
                            NotificationManager.Instance.notificationRewardData.RewardValue;
                        canvasPet.PresentMaterialValue();
                        canvasPet.PresentMaterialAsset((int) EPetMaterial.FIRETAIL);
                    }
                    else
                        DeactivatePanel();

                    break;
                case "Material Ice Stone":
                    if (!GameInit.Instance.GameDataManager.GetPetData(5).Available)
                    {
                        GameInit.Instance.GameDataManager.PlayerInGameAsset.IceStoneMaterial +=
                            NotificationManager.Instance.notificationRewardData.RewardValue;
                        canvasPet.PresentMaterialValue();
                        canvasPet.PresentMaterialAsset((int) EPetMaterial.ICESTONE);
                    }
                    else
                        DeactivatePanel();

                    break;
                case "":
                    DeactivatePanel();
                    break;
            }

            // Clearing here means a later ActivateRewardPanel finds an empty key and hides the
            // panel.
            NotificationManager.Instance.notificationRewardData.RewardKey = string.Empty;
            NotificationManager.Instance.notificationRewardData.RewardValue = 0;
        }

        private void OnApplicationFocus(bool focus)
        {
            if (focus)
                ActivateRewardPanel();
        }

        /// <summary>
        /// Hides the panel and blocks input by zeroing the CanvasGroup. The Animator is disabled
        /// first so it stops playing on the panel.
        /// </summary>
        public void DeactivatePanel()
        {
            GetComponent<Animator>().enabled = false;
            canvasGroup.alpha = 0;
            canvasGroup.interactable = false;
            canvasGroup.blocksRaycasts = false;
            rewardValue.text = string.Empty;
        }

        /// <summary>
        /// Restores input only; visibility comes from the show animation that ActivateRewardPanel
        /// plays.
        /// </summary>
        public void ActivatePanel()
        {
            canvasGroup.interactable = true;
            canvasGroup.blocksRaycasts = true;
        }
    }
}
