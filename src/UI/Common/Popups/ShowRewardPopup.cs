/*
 * Popup that lists reward items in a container, reusing item views already under it and adding
 * more from a prefab as needed. SetRewardData stores the list, and Refresh, called later, fills
 * one view per item and hides the rest.
 */
using System.Collections.Generic;
using Extensions;
using Publish.Common;
using Publish.Common.Popups;
using UnityEngine;

namespace UI.Common.Popups
{
    public class ShowRewardPopup : BasePopup
    {
        [SerializeField]
        private RectTransform rewardContainer;
        [SerializeField]
        private List<ItemVisualUi> rewardUiList;
        [SerializeField]
        private GameObject rewardUiPrefab;

        private List<Inventory.Item> rewardDataList = new List<Inventory.Item>();


        /// <summary>
        /// Runs from Awake and replaces the serialized list with the views found under the
        /// container, or with an empty list when none is returned.
        /// </summary>
        protected override void Init()
        {
            rewardUiList = rewardContainer.GetListComponent<ItemVisualUi>();
            if (rewardUiList is null) rewardUiList = new List<ItemVisualUi>();
        }

        #region customMethod
        public void SetRewardData(List<Inventory.Item> rewardDataList)
        {
            this.rewardDataList = rewardDataList;
        }

        public void Refresh()
        {
            // Views returned by AddMissingItem are appended so later refreshes reuse them. With 5
            // views and 3 rewards, views 0 to 2 are filled and shown, while 3 and 4 are hidden.
            rewardUiList.AddRange(TrashMan.AddMissingItem(rewardDataList, rewardUiList, rewardUiPrefab, rewardContainer, Vector3.one));
            var rewardCount = rewardDataList.Count;
            for (var i = 0; i < rewardUiList.Count; i++)
            {
                rewardUiList[i].SetActive(i < rewardCount);
                if (i >= rewardCount) continue;
                rewardUiList[i].itemData = rewardDataList[i];
                rewardUiList[i].Refresh(true);
            }
        }
        #endregion
    }
}
