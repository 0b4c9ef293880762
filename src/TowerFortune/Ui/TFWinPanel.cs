/*
 * Win popup that shows the reward Item through an ItemVisualUi each time it is enabled. On confirm
 * it hides itself and moves the TFManager singleton to the next floor.
 */
using Common.Utilities;
using Inventory;
using Publish.Common;
using Publish.Common.Popups;
using static ScriptableObjectData;
using UI.Common.Popups;
using UnityEngine;
using UnityEngine.UI;

namespace TowerFortune.Ui
{
    public class TFWinPanel : BasePopup
    {
        [SerializeField] private ItemVisualUi itemVisualUi;

        /// <summary>
        /// Must be set before the panel is enabled, since OnEnable reads it to draw the reward.
        /// </summary>
        public Item reward;

        private void OnEnable()
        {
            Refresh();
        }

        private void Refresh()
        {
            itemVisualUi.SetActive(true);
            itemVisualUi.itemData = reward;
            itemVisualUi.Refresh();
        }

        private void NextFloor()
        {
            gameObject.SetActive(false);
            Singleton<TFManager>.Instance.OnNextFloor();
        }

        protected override void OnConfirmClicked()
        {
            base.OnConfirmClicked();
            NextFloor();
        }
    }
}
