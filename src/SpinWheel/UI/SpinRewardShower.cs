/*
 * A reward popup that adds a "spin again" action to the base reward display.
 */
using UnityEngine;
using UI;
using SpinWheel.Model;
using System.Collections.Generic;
using System;

namespace SpinWheel.UI
{
    public class SpinRewardShower : RewardShower
    {
        /// <summary>
        /// Starts as a no-op, so OnSpinClicked before any ShowReward call does nothing harmful.
        /// </summary>
        private Action onSpinClicked = () => { };

        public void ShowReward(List<SpinRewardItem> rewards, Action onOk, Action onSpinNext)
        {
            base.ShowReward(rewards, onOk);
            onSpinClicked = onSpinNext;
        }


        public void OnSpinClicked()
        {
            // The popup closes before the next-spin callback runs.
            Close();
            if(onSpinClicked != null)
            {
                onSpinClicked();
            }

        }
    }
}
