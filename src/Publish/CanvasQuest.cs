/*
 * Drives the quest menu: a list of main-quest slots plus one daily quest, each redrawn from quest
 * templates in ScriptableObjectData and from the player's saved status and statistics in GameInit.
 * Slot i of listVisualMainQuest is read alongside template i and status i, so the three lists are
 * expected to share the same order. Start renders everything one fixed update after the component
 * starts and then re-renders on every language change. Claiming a reward grants it, advances or
 * moves the quest on, and redraws only the affected part. listCompletedMainQuest collects main
 * quests whose current target is met and keeps the questNotify badge lit while any remain.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Publish
{
    public class CanvasQuest : MenuCanvas
    {
        /// <summary>
        /// Badge shown when a main quest is ready to claim; CheckForMainQuestProgress turns it on
        /// and ClaimQuestReward turns it off once no completed quest remains.
        /// </summary>
        public GameObject questNotify;
        public CanvasAsset canvasAsset;
        /// <summary>
        /// One entry per quest slot in the menu; index i is read together with template i in
        /// ScriptableObjectData.ManualMainQuest.listMainQuest and status i in MainQuestData.
        /// </summary>
        public List<VisualMainQuest> listVisualMainQuest;

        /// <summary>
        /// Texts for the daily quest's two rewards, filled from reward slots 0 and 1 of the current
        /// daily template and hidden once all daily quests are cleared.
        /// </summary>
        public Text goldDailyReward;
        public Text staminaDailyReward;

        [Header("Daily Quest", order = 1)]
        [Space(10)]
        public Text dailyQuestContent;
        public Image dailyQuestProgressImage;
        public Text dailyQuestProgressText;
        public GameObject dailyQuestProgressBar;
        /// <summary>
        /// PresentDailyQuest shows this once progress reaches the target, and ClaimDailyQuestReward
        /// hides it again before anything is granted.
        /// </summary>
        public GameObject claimDailyQuestRewardButton;

        public Text refreshDailyQuest;

        /// <summary>
        /// Main quests whose current target has been reached but not yet claimed;
        /// CheckForMainQuestProgress adds each at most once and ClaimQuestReward removes it.
        /// </summary>
        private List<EMainQuest> listCompletedMainQuest = new List<EMainQuest>();

        /// <summary>
        /// Runs as a coroutine so the first render waits one fixed update before the quest and
        /// statistics data are read. The language handler is attached only after that first render.
        /// </summary>
        private IEnumerator Start()
        {
            refreshDailyQuest.text = SoundManager.Instance.GetString("Refresh Daily Quest");
            yield return new WaitForFixedUpdate();
            PresentDailyQuest();
            ShowListVisualQuest();
            SoundManager.languageChanged += LanguageChangedCallback;
        }

        protected void OnDestroy()
        {
            // The language event is static, so without this unsubscribe it would keep calling into
            // a destroyed canvas.
            SoundManager.languageChanged -= LanguageChangedCallback;
        }
        
        /// <summary>
        /// Redraws every text that comes from localized strings; ShowListVisualQuest also
        /// re-evaluates progress, so it may light the badge.
        /// </summary>
        private void LanguageChangedCallback()
        {
            PresentDailyQuest();
            ShowListVisualQuest();
            refreshDailyQuest.text = SoundManager.Instance.GetString("Refresh Daily Quest");
        }

        /// <summary>
        /// Button handler. eMainQuest is the enum value as an int; it is used to find the saved
        /// status by value and also directly as an index into the slot and template lists.
        /// </summary>
        public void ClaimQuestReward(int eMainQuest)
        {
            // While the reward effect is still playing the claim is ignored, so a second tap
            // cannot grant the same reward twice.
            if (listVisualMainQuest[eMainQuest].getRewardFx.isPlaying)
                return;

            listVisualMainQuest[eMainQuest].buttonClaim.SetActive(false);
            SoundManager.Instance.MakeSFXUISound(ESFXUI.NOTIFICATION);
            listVisualMainQuest[eMainQuest].getRewardFx.Play();
            // If no saved status matches, the loop leaves this default status and index 0 in
            // place.
            var mainQuestStatus = new SMainQuestStatus();
            var mainQuestStatusIndex = 0;
            for (var i = 0; i < GameInit.Instance.GameDataManager.MainQuestData.listMainQuestStatus.Count; i++)
            {
                var questStatus = GameInit.Instance.GameDataManager.MainQuestData.listMainQuestStatus[i];
                if ((int) questStatus.eMainQuest == eMainQuest)
                {
                    mainQuestStatus = GameInit.Instance.GameDataManager.MainQuestData.listMainQuestStatus[i];
                    mainQuestStatusIndex = i;
                    break;
                }
            }

            // The gold amount is the first reward of the target the player is on now, read before
            // the index is advanced. For example, with CurrentTargetIndex 0 the reward of target 0
            // is granted and the index becomes 1.
            var rewardValue = ScriptableObjectData.ManualMainQuest.listMainQuest[eMainQuest]
                .listQuestTargetAndReward[mainQuestStatus.CurrentTargetIndex].listReward[0].rewardValue;
            
            GameInit.Instance.GameDataManager.PlayerInGameAsset.ModifyAsset(AssetId.GOLD_ID, rewardValue, true);
            mainQuestStatus.CurrentTargetIndex += 1;
            mainQuestStatus.eMainQuest =
                GameInit.Instance.GameDataManager.MainQuestData.listMainQuestStatus[mainQuestStatusIndex].eMainQuest;

            // Per-game counters are zeroed for the quests that measure a single game, so the next
            // target starts counting from zero; cumulative quests keep their totals.
            switch (mainQuestStatus.eMainQuest)
            {
                case EMainQuest.DISTANCEAGAME:
                    GameInit.Instance.GameDataManager.GameStatistics.DistanceRunAGame = 0;
                    break;
                case EMainQuest.KILLAGAME:
                    GameInit.Instance.GameDataManager.GameStatistics.EnemyKilledAGame = 0;
                    break;
                case EMainQuest.KILLBOSS:
                    GameInit.Instance.GameDataManager.GameStatistics.BossKilled = 0;
                    break;
            }

            // Writes the advanced status back into the saved list at the index found above.
            GameInit.Instance.GameDataManager.MainQuestData.listMainQuestStatus[mainQuestStatusIndex] =
                mainQuestStatus;

            // The badge check runs before the slot is redrawn. ShowSpecificQuestInfo may add this
            // quest back and relight the badge if the statistics already meet the next target.
            if (listCompletedMainQuest.Contains((EMainQuest) eMainQuest))
            {
                listCompletedMainQuest.Remove((EMainQuest) eMainQuest);
            }

            if (listCompletedMainQuest.Count <= 0)
                questNotify.SetActive(false);

            ShowSpecificQuestInfo(eMainQuest);

            // The label is the quest name followed by the new target index, e.g. "KILLAGAME 1"
            // after the first target of that quest is claimed.
            AnalyticsManager.SendEvent("Finish Main Quest", "On Click",
                ((EMainQuest) eMainQuest) + " " + mainQuestStatus.CurrentTargetIndex);
        }

        /// <summary>
        /// Shows this canvas when it is the selected one and hides it otherwise; isShowing keeps
        /// repeated calls from replaying the show or hide. Invoke calls the method named by
        /// HashAnim.showCanvas after delayShow seconds.
        /// </summary>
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

        private void ShowListVisualQuest()
        {
            for (int i = 0; i < listVisualMainQuest.Count; i++)
                ShowSpecificQuestInfo(i);
        }

        /// <summary>
        /// Redraws slot i from template i and status i. When CurrentTargetIndex has passed the last
        /// target, the slot shows the completed text and returns before the target list is indexed,
        /// which would otherwise be out of range.
        /// </summary>
        private void ShowSpecificQuestInfo(int i)
        {
            // The localization key is the template's quest name followed by " word".
            listVisualMainQuest[i].questName.text =
                SoundManager.Instance.GetString(string.Format("{0} word",
                    ScriptableObjectData.ManualMainQuest.listMainQuest[i].questName));

            var currentStatus = GameInit.Instance.GameDataManager.MainQuestData.listMainQuestStatus[i];

            if (currentStatus.CurrentTargetIndex >=
                ScriptableObjectData.ManualMainQuest.listMainQuest[i].listQuestTargetAndReward.Count)
            {
                listVisualMainQuest[i].questContent.text = SoundManager.Instance.GetString("Main Quest Completed");

                listVisualMainQuest[i].buttonClaim.SetActive(false);
                listVisualMainQuest[i].progressBar.SetActive(false);
                listVisualMainQuest[i].textReward.gameObject.SetActive(false);
                return;
            }
            
            listVisualMainQuest[i].textReward.text =
                ScriptableObjectData.ManualMainQuest.listMainQuest[i].listQuestTargetAndReward[
                        GameInit.Instance.GameDataManager.MainQuestData.listMainQuestStatus[i].CurrentTargetIndex]
                    .listReward[0].rewardValue.ToString();

            listVisualMainQuest[i].questContent.text =
                PresentMainQuestContent(
                    ScriptableObjectData.ManualMainQuest.listMainQuest[i].eMainQuest,
                    ScriptableObjectData.ManualMainQuest.listMainQuest[i].listQuestTargetAndReward[
                        GameInit.Instance.GameDataManager.MainQuestData.listMainQuestStatus[i].CurrentTargetIndex]
                        .target);

            // Progress can exceed 1 when statistics pass the target; any value of 1 or more shows
            // the claim button instead of the bar.
            float progress = CheckForMainQuestProgress(
                ScriptableObjectData.ManualMainQuest.listMainQuest[i]
                    .eMainQuest);
            if (progress >= 1)
            {
                listVisualMainQuest[i].buttonClaim.SetActive(true);
                listVisualMainQuest[i].progressBar.SetActive(false);
            }
            else
            {
                listVisualMainQuest[i].buttonClaim.SetActive(false);
                listVisualMainQuest[i].progressBar.SetActive(true);
                listVisualMainQuest[i].imageProgress.fillAmount = progress;
                // The percentage is truncated, not rounded: a progress of 0.456 shows "45%".
                listVisualMainQuest[i].textProgress.text = ((int) (progress * 100)) + "%";
            }
        }

        /// <summary>
        /// Must be started with StartCoroutine, since calling an iterator method directly runs none
        /// of its body. After one fixed update it redraws only the first slot whose template has
        /// the given quest type.
        /// </summary>
        public IEnumerator UpdateSpecificQuestStatus(EMainQuest eMainQuest)
        {
            yield return new WaitForFixedUpdate();
            for (int i = 0; i < listVisualMainQuest.Count; i++)
            {
                if (ScriptableObjectData.ManualMainQuest.listMainQuest[i].eMainQuest == eMainQuest)
                {
                    ShowSpecificQuestInfo(i);
                    break;
                }
            }
        }

        /// <summary>
        /// Finds the template with the given quest type at position i and reads its current target
        /// through status i. It returns the statistic divided by that target, so 1500 against a
        /// target of 1000 returns 1.5. Reaching the target records the quest as completed, only
        /// once, and lights the badge. Returns 0 when no template has that type.
        /// </summary>
        private float CheckForMainQuestProgress(EMainQuest eMainQuest)
        {
            for (int i = 0; i < ScriptableObjectData.ManualMainQuest.listMainQuest.Count; i++)
            {
                if (ScriptableObjectData.ManualMainQuest.listMainQuest[i].eMainQuest == eMainQuest)
                {
                    int questTarget =
                        ScriptableObjectData.ManualMainQuest.listMainQuest[i].listQuestTargetAndReward[
                                GameInit.Instance.GameDataManager.MainQuestData.listMainQuestStatus[i]
                                    .CurrentTargetIndex]
                            .target;

                    int currentProfress = GameInit.Instance.GameDataManager.GameStatistics.GetData(
                        ScriptableObjectData.ManualMainQuest.listMainQuest[i]
                            .eMainQuest);

                    if (currentProfress >= questTarget && !listCompletedMainQuest.Contains(eMainQuest))
                    {
                        listCompletedMainQuest.Add(eMainQuest);
                        questNotify.SetActive(true);
                    }

                    return (float) currentProfress / questTarget;
                }
            }

            return 0;
        }

        private bool CheckForDailyQuestProgress(EDailyQuest eDailyQuest)
        {
            for (int i = 0; i < GameInit.Instance.DailyQuestManager.DailyQuestData.listDailyQuest.Count; i++)
            {
                if (GameInit.Instance.DailyQuestManager.DailyQuestData.listDailyQuest[i].eDailyQuest == eDailyQuest)
                {
                    int currentProgress = GameInit.Instance.DailyQuestManager.CurrentProgress;

                    int questTarget = GameInit.Instance.DailyQuestManager.DailyQuestData.listDailyQuest[i]
                        .dailyQuestTarget;

                    return currentProgress >= questTarget;
                }
            }

            return false;
        }

        /// <summary>
        /// Shows the daily quest at CurrentDailyQuestID, or the cleared state when that ID is at or
        /// past the end of the daily list. If reading the ID throws, it stays 0 and the first daily
        /// quest is shown.
        /// </summary>
        private void PresentDailyQuest()
        {
            int currentDailyQuestID = 0;
            
            try
            {
                currentDailyQuestID = GameInit.Instance.DailyQuestManager.DailyQuestData.CurrentDailyQuestID;
            }
            catch
            {
                Debug.LogError("Get CurrentDailyQuestID failed");
            }

            if (currentDailyQuestID < GameInit.Instance.DailyQuestManager.DailyQuestData.listDailyQuest.Count)
            {
                int currentProgress = GameInit.Instance.DailyQuestManager.CurrentProgress;

                // Stays 0 if the target cannot be read; the failure is only logged.
                int currentDailyQuestTarget = 0;

                try
                {
                    currentDailyQuestTarget = GameInit.Instance.DailyQuestManager.DailyQuestData
                        .listDailyQuest[currentDailyQuestID]
                        .dailyQuestTarget;
                }
                catch
                {
                    Debug.LogError("Get currentDailyQuestTarget failed");
                }
                
                dailyQuestContent.text =
                    PresentDailyQuestContent(
                        GameInit.Instance.DailyQuestManager.DailyQuestData.listDailyQuest[currentDailyQuestID]
                            .eDailyQuest, currentDailyQuestTarget);

                // Progress below the target fills the bar: for example, 3 of 8 gives a fill of
                // 0.375 and the text "37%". Otherwise the bar is hidden and the claim button is
                // shown.
                if (currentProgress < currentDailyQuestTarget)
                {
                    dailyQuestProgressImage.fillAmount = (float) currentProgress / currentDailyQuestTarget;
                    dailyQuestProgressText.text = ((int) (dailyQuestProgressImage.fillAmount * 100)) + "%";
                    dailyQuestProgressBar.SetActive(true);
                }
                else
                {
                    dailyQuestProgressBar.SetActive(false);
                    claimDailyQuestRewardButton.SetActive(true);
                }

                PresentDailyQuestReward(currentDailyQuestID);
            }
            else
            {
                // Nothing is left to claim, so the claim button is off in the cleared state.
                dailyQuestProgressBar.SetActive(false);
                claimDailyQuestRewardButton.SetActive(false);
                dailyQuestContent.text = SoundManager.Instance.GetString("Daily Quest Cleared");
                goldDailyReward.gameObject.SetActive(false);
                staminaDailyReward.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Reward slot 0 is shown as gold and slot 1 as stamina, the same slots
        /// ClaimDailyQuestReward grants from.
        /// </summary>
        private void PresentDailyQuestReward(int currentDailyQuestID)
        {
            goldDailyReward.gameObject.SetActive(true);
            goldDailyReward.text = ScriptableObjectData.ManualDailyQuest.listDailyQuest[currentDailyQuestID]
                .listReward[0].rewardValue.ToString();
            staminaDailyReward.gameObject.SetActive(true);
            staminaDailyReward.text = ScriptableObjectData.ManualDailyQuest.listDailyQuest[currentDailyQuestID]
                .listReward[1].rewardValue.ToString();
        }

        /// <summary>
        /// Builds the quest description from localized words with the target inserted. Word order
        /// differs per quest type, and a type without a case yields an empty string. The target
        /// uses default float formatting, so 1000 prints as "1000".
        /// </summary>
        private String PresentMainQuestContent(EMainQuest eMainQuest, float questTarget)
        {
            switch (eMainQuest)
            {
                case EMainQuest.DISTANCEAGAME:
                    return
                        $"{SoundManager.Instance.GetString("Run word")} {questTarget}m {SoundManager.Instance.GetString("in a game")}";
                case EMainQuest.TOTALDISTANCE:
                    return $"{SoundManager.Instance.GetString("Run word")} {questTarget}m";

                case EMainQuest.KILLAGAME:
                    return
                        $"{SoundManager.Instance.GetString("Kill word")} {questTarget} {SoundManager.Instance.GetString("enemies word")} {SoundManager.Instance.GetString("in a game")}";
                case EMainQuest.TOTALKILL:
                    return
                        $"{SoundManager.Instance.GetString("Kill word")} {questTarget} {SoundManager.Instance.GetString("enemies word")}";

                case EMainQuest.UNLOCKCHARACTER:
                    return
                        $"{SoundManager.Instance.GetString("Unlock word")} {questTarget} {SoundManager.Instance.GetString("character word")}";
                case EMainQuest.UNLOCKPET:
                    return
                        $"{SoundManager.Instance.GetString("Unlock word")} {questTarget} {SoundManager.Instance.GetString("pet word")}";
                case EMainQuest.UPGRADEPETMAX:
                    return
                        $"{SoundManager.Instance.GetString("Upgrade word")} {questTarget} {SoundManager.Instance.GetString("pet word")} {SoundManager.Instance.GetString("to maximum word")}";
                case EMainQuest.KILLBOSS:
                    return
                        $"{SoundManager.Instance.GetString("Kill word")} {SoundManager.Instance.GetString("Boss word")} {questTarget} {SoundManager.Instance.GetString("times word")}";
            }

            return String.Empty;
        }

        /// <summary>
        /// Daily counterpart of PresentMainQuestContent, with the same empty-string result for
        /// types without a case.
        /// </summary>
        private String PresentDailyQuestContent(EDailyQuest eDailyQuest, float questTarget)
        {
            switch (eDailyQuest)
            {
                case EDailyQuest.KILLADAY:
                    return
                        $"{SoundManager.Instance.GetString("Kill word")} {questTarget} {SoundManager.Instance.GetString("enemies word")}";
                case EDailyQuest.KILLAGAME:
                    return
                        $"{SoundManager.Instance.GetString("Kill word")} {questTarget} {SoundManager.Instance.GetString("enemies word")} {SoundManager.Instance.GetString("in a game")}";
                case EDailyQuest.RUNAGAME:
                    return
                        $"{SoundManager.Instance.GetString("Run word")} {questTarget}m {SoundManager.Instance.GetString("in a game")}";
                case EDailyQuest.KILLBOSS:
                    return
                        $"{SoundManager.Instance.GetString("Kill word")} {questTarget} {SoundManager.Instance.GetString("Boss word")}";
                case EDailyQuest.USESAVEME:
                    return
                        $"{SoundManager.Instance.GetString("Use word")} {SoundManager.Instance.GetString("Save me word")} {questTarget} {SoundManager.Instance.GetString("times word")}";
                case EDailyQuest.USEPOWERUP:
                    return
                        $"{SoundManager.Instance.GetString("Use word")} {SoundManager.Instance.GetString("Power ups word")} {questTarget} {SoundManager.Instance.GetString("times word")}";
            }

            return String.Empty;
        }

        /// <summary>
        /// Hides the claim button first, then grants gold from reward slot 0 and stamina from
        /// reward slot 1, moves to the next daily quest and redraws. Each step has its own try, so
        /// a failure is logged and the remaining steps still run.
        /// </summary>
        public void ClaimDailyQuestReward()
        {
            claimDailyQuestRewardButton.SetActive(false);
            int currentDailyQuestID = GameInit.Instance.DailyQuestManager.DailyQuestData.CurrentDailyQuestID;
            try
            {
                GameInit.Instance.GameDataManager.PlayerInGameAsset.ModifyAsset(AssetId.GOLD_ID,
                    ScriptableObjectData.ManualDailyQuest.listDailyQuest[currentDailyQuestID].listReward[0]
                        .rewardValue, true);
            }
            catch
            {
                Debug.LogError("canvasAsset.ModifyGoldAsset");
            }

            try
            {
                GameInit.Instance.GameDataManager.PlayerInGameAsset.ModifyAsset(AssetId.STAMINA_ID,
                    ScriptableObjectData.ManualDailyQuest.listDailyQuest[currentDailyQuestID].listReward[1]
                        .rewardValue, true);
            }
            catch
            {
                Debug.LogError("canvasAsset.ModifyStaminaAsset");
            }

            try
            {
                GameInit.Instance.DailyQuestManager.NextToDailyQuest();
            }
            catch
            {
                Debug.LogError("NextToDailyQuest Error");
            }

            try
            {
                PresentDailyQuest();
            }
            catch
            {
                Debug.LogError("PresentDailyQuest Error");
            }


            SoundManager.Instance.MakeSFXUISound(ESFXUI.NOTIFICATION);

            // The ID is read after NextToDailyQuest, so it reports whatever ID that call left,
            // which need not be the one just claimed.
            AnalyticsManager.SendEvent("Finish Daily Quest", "On Click", "Quest " + GameInit.Instance.DailyQuestManager.DailyQuestData.CurrentDailyQuestID);
        }

        private bool CheckForNewDay()
        {
            DateTime lastLogin = GameInit.Instance.GameDataManager.GameStatistics.LastLogin;
            DateTime lastDate = lastLogin.Date;

            return (lastDate.AddDays(1) <= DateTime.Now.Date);
        }

        #region Editor

        /// <summary>
        /// Run from the component's context menu in the editor to wire slot fields by scene path.
        /// Slot i is looked up under "Quest Slot (i)", so the hierarchy must match these paths.
        /// getRewardFx is not set here.
        /// </summary>
        [ContextMenu("Get Visual Main Quest Component")]
        void GetVisualMainQuestComponent()
        {
            string namePrefix = "Canvas Quest/Panel/Archivement/Scroll View/Viewport/Content/Quest Slot ";
            for (int i = 0; i < listVisualMainQuest.Count; i++)
            {
                listVisualMainQuest[i].questName = GameObject
                    .Find(namePrefix + "(" + i + ")/Right Zone/Name Border/Main Quest Name")
                    .GetComponent<Text>();
                listVisualMainQuest[i].questContent = GameObject
                    .Find(namePrefix + "(" + i + ")/Right Zone/Target Content")
                    .GetComponent<Text>();
                listVisualMainQuest[i].textProgress = GameObject
                    .Find(namePrefix + "(" + i + ")/Left Zone/Progress Bar/Progress Text")
                    .GetComponent<Text>();
                listVisualMainQuest[i].imageProgress = GameObject
                    .Find(namePrefix + "(" + i + ")/Left Zone/Progress Bar/Progress Image")
                    .GetComponent<Image>();
                listVisualMainQuest[i].textReward = GameObject
                    .Find(namePrefix + "(" + i + ")/Right Zone/Reward")
                    .GetComponent<Text>();
                listVisualMainQuest[i].buttonClaim = GameObject
                    .Find(namePrefix + "(" + i + ")/Left Zone/Button Claim");
                listVisualMainQuest[i].progressBar = GameObject
                    .Find(namePrefix + "(" + i + ")/Left Zone/Progress Bar");
            }
        }

        #endregion
    }

    /// <summary>
    /// Serializable so the inspector can edit the list of slots; holds the UI references for one
    /// main-quest slot.
    /// </summary>
    [Serializable]
    public class VisualMainQuest
    {
        public Text questName;
        public Text questContent;
        public Text textProgress;
        public Image imageProgress;
        public Text textReward;
        public GameObject buttonClaim;
        public GameObject progressBar;
        public ParticleSystem getRewardFx;
    }
}
