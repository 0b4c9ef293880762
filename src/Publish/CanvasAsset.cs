/*
 * Shows and hides this menu canvas when the menu canvas in use changes, and credits stamina earned
 * while the player was away. Offline stamina is one point for every full 300 seconds since the
 * stored last login, and the daily quests are refreshed against the same timestamp.
 */
using System;
using UnityEngine;

namespace Publish {
	public class CanvasAsset : MenuCanvas {
        public DateTime currentTime;

        void Start() {
        }

        void OnApplicationFocus(bool focusStatus) {
        }

        protected override void InvokeCanvasCallback(EMenuCanvas canvas) {
            if (canvas == EMenuCanvas.NONE) {
                if (isShowing) {
                    HideCanvas();
                    isShowing = false;
                }
            } else {
                if (isShowing) {
                    HideCanvas();
                    isShowing = false;
                    // When another canvas is requested while this one is visible, it hides first
                    // and shows again after delayShow.
                    Invoke(HashAnim.showCanvas, delayShow);
                } else {
                    Invoke(HashAnim.showCanvas, delayShow);
                }
            }
        }

        public override void ShowCanvas() {
            if (!isShowing) {
                base.ShowCanvas();
                isShowing = true;
            }
        }

        /// <summary>
        /// The int cast applies to TotalSeconds before dividing, so this is integer division: 1000
        /// seconds away gives 1000 / 300 = 3.
        /// </summary>
        int OfflineStamina(DateTime currentTime) {
            return (int)currentTime.Subtract(GameInit.Instance.GameDataManager.GameStatistics.LastLogin).TotalSeconds / 300;
        }

        public void GetStaminaOffline() {
            currentTime = DateTime.Now;
            int result = OfflineStamina(currentTime);
            GameInit.Instance.GameDataManager.PlayerInGameAsset.GetOfflineStamina(result);
            GameInit.Instance.DailyQuestManager.RefreshDailyQuest(currentTime);
            // LastLogin moves only when at least one point was credited. Shorter gaps keep adding
            // up across checks. Once a point is paid, the leftover seconds are dropped, such as
            // the 100 seconds in the 1000-second example.
            if (result > 0) {
                GameInit.Instance.GameDataManager.GameStatistics.LastLogin = currentTime;
            }
        }
    }
}
