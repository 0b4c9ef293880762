/*
 * Shows spin rewards in a fixed set of slots, each with one icon and one value, then activates
 * itself and waits for OK. Pressing OK runs the stored callback and closes the shower.
 * RewardSlotShower is a single slot that sets its sprite and number and turns itself on or off.
 */
using System;
using System.Collections.Generic;
using static ScriptableObjectData;
using SpinWheel.Model;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class RewardShower : MonoBehaviour
    {
        [SerializeField]
        protected List<RewardSlotShower> slotShowers;

        /// <summary>
        /// Starts as a no-op so OkClicked has something to run before any ShowReward call.
        /// </summary>
        protected Action onOkAction;

        public RewardShower()
        {
            onOkAction = () => { };
        }

        /// <summary>
        /// Registers Close as this object's back-press handler each time it is enabled.
        /// </summary>
        protected virtual void OnEnable()
        {
            ApplicationHandler.AddBackPressListenner(Close, gameObject);
        }

        /// <summary>
        /// With more rewards than slots, it logs an error and returns, leaving the slots, the
        /// callback and visibility unchanged. Otherwise, for example, 4 slots and 2 rewards fill
        /// slots 0 and 1 and hide slots 2 and 3.
        /// </summary>
        public virtual void ShowReward(List<SpinRewardItem> rewards, Action onOk)
        {
            if (rewards.Count > slotShowers.Count)
            {
                Debug.LogError("Not Enough Slots to show");
                return;
            }

            for (int i = 0; i < rewards.Count; i++)
            {
                slotShowers[i].ShowReward(ItemDatabase.GetItemIcon(rewards[i].itemType, rewards[i].itemId), rewards[i].value);
            }

            for (int i = rewards.Count; i < slotShowers.Count; i++)
            {
                slotShowers[i].Enable(false);
            }

            // onOk may be null, and OkClicked checks for that before invoking it.
            onOkAction = onOk;
            gameObject.SetActive(true);
        }

        /// <summary>
        /// The callback runs before Close, while the object is still active.
        /// </summary>
        public virtual void OkClicked()
        {
            if (onOkAction != null)
            {
                onOkAction.Invoke();
            }

            Close();
        }

        public virtual void Close()
        {
            gameObject.SetActive(false);
        }
    }


    public class RewardSlotShower : MonoBehaviour
    {
        [SerializeField]
        private Image rewardImage;
        [SerializeField]
        private Text rewardValue;

        /// <summary>
        /// Enables the slot every time, undoing any earlier Enable(false).
        /// </summary>
        public void ShowReward(Sprite image, int value)
        {
            rewardImage.sprite = image;
            rewardValue.text = value.ToString();
            Enable(true);
        }

        public void Enable(bool isEnable)
        {
            gameObject.SetActive(isEnable);
        }
    }
}
