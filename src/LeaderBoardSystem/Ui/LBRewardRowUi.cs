/*
 * Fills one reward row with visuals for the reward's items and a rank label. The label is a
 * number, a range, or a medal sprite for single ranks 1 to 3. reward must be set before Refresh is
 * called.
 */
using Inventory;
using Publish.Common;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace LeaderBoardSystem.Ui
{
    public class LBRewardRowUi : MonoBehaviour
    {
        [SerializeField]
        private List<ItemVisualUi> rewardVisualList;
        [SerializeField]
        private Text rankText;
        [SerializeField]
        private Image rankImage;
        [SerializeField]
        private Sprite[] rankSprites;
        public LBRewardData reward;

        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }
        
        public void Refresh()
        {
            List<Item> items = reward.ItemList;
            int itemCount = items.Count;
            int visualUiCount = rewardVisualList.Count;
            // Loops over the visual slots, not the items. Slots past the item count are hidden,
            // and items past the slot count are not shown.
            for (int i = 0; i < visualUiCount; i++)
            {
                rewardVisualList[i].SetActive(i < itemCount);
                if (i < itemCount)
                {
                    rewardVisualList[i].itemData = items[i];
                    rewardVisualList[i].Refresh();
                }
            }

            // RankRange holds the first and last rank: [4, 10] shows "4-10" and [5, 5] shows "5".
            bool isRange = reward.RankRange[0] != reward.RankRange[1];
            string rankDisplay = isRange ? $"{reward.RankRange[0]}-{reward.RankRange[1]}" : $"{reward.RankRange[0]}";
            rankText.text = rankDisplay;
            
            if (!isRange && reward.RankRange[0] <= 3)
            {
                rankText.gameObject.SetActive(false);
                rankImage.gameObject.SetActive(true);
                // The sprite index is the rank minus one, so rank 1 uses rankSprites[0] and the
                // array needs three entries.
                rankImage.sprite = rankSprites[reward.RankRange[0] - 1];
            }
            else
            {
                rankText.gameObject.SetActive(true);
                rankImage.gameObject.SetActive(false);
            }
        }
    }
}
