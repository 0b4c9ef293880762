/*
 * One slot on the spin wheel, showing a reward's icon and amount and reporting its position.
 */
using UnityEngine;
using UnityEngine.UI;
using Publish;
using SpinWheel.Model;

namespace SpinWheel.UI
{
    public class SpinSlot : MonoBehaviour
    {
        [SerializeField]
        private Image rewardImage;
        [SerializeField]
        private Text rewardValue;
        [SerializeField]
        private float rate;
        [SerializeField]
        private SpinRewardItem reward;

        /// <summary>
        /// Keeps the item and rate on the slot. The icon is looked up in the item database by the
        /// item's type and id, and the label shows its value.
        /// </summary>
        public void SetReward(SpinRewardItem rewardItem, float rate)
        {
            reward = rewardItem;
            this.rate = rate;

            rewardImage.sprite = ScriptableObjectData.ItemDatabase.GetItemIcon(rewardItem.itemType, rewardItem.itemId);
            rewardValue.text = rewardItem.value.ToString();
        }

        /// <summary>
        /// The slot's position among its parent's children, which is its index on the wheel.
        /// </summary>
        public int GetChildIndex()
        {
            return this.transform.GetSiblingIndex();
        }


    }

}
