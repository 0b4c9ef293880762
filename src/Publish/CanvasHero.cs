/*
 * Runs the hero selection screen. For the hero on display, currentShowedID, it loads a background
 * and a preview model from Resources, shows stats, skill levels, upgrade prices and lock state. It
 * tracks two selections: currentShowedID for the hero on display, and GameplayConstructor.HeroID
 * for the hero that will be played. Many methods compare the two. The player can unlock a hero
 * with gold or gems, make the shown hero the played one, upgrade its skills, or try a locked hero
 * after a video. InitCanvas must run first. It also subscribes to sale-unlock events, which
 * OnDestroy removes again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using static ScriptableObjectData;
using GameEvent;
using Common.Utilities;
using Services;

namespace Publish
{
    public class CanvasHero : MenuCanvas, IAPOrder
    {
        #region PARAMETER
        public CanvasQuest canvasQuest;

        public GameObject buttonSelect;
        public GameObject buttonUnlock;
        public GameObject buttonTry;
        public Text textPrice;
        public Text textGoldPrice;
        /// <summary>
        /// Indexed by hero ID. ShowSelectedMainHero keeps just the icon of the played hero active.
        /// </summary>
        public List<GameObject> listIconHero;
        /// <summary>
        /// One entry per hero, indexed by hero ID. Each entry holds the selected marker and lock
        /// icon shown in the hero list.
        /// </summary>
        public List<VisualCharacterInfo> listVisualCharacterInfo = new List<VisualCharacterInfo>();
        public Image imageHeroBack;

        public Text heroName;

        /// <summary>
        /// Written by InitCanvas, ShowModel and SelectMainCharacter(int). UnlockCharacter,
        /// TryUpgradeSkill, TryCharacter and ReceiveResult all act on this ID.
        /// </summary>
        public int currentShowedID;
        /// <summary>
        /// Filled by LoadSpecificCharacterInitData and read by ShowCharacterInfo for the hero name.
        /// </summary>
        private CharacterInitialization characterInitData;
        /// <summary>
        /// ID of the icon currently active in listIconHero. It starts at 0, so the first
        /// ShowSelectedMainHero call hides icon 0.
        /// </summary>
        private int currentHeroMenu;
        public GameObject iconGoldUnlock;

        [SpaceAttribute(10f)]
        [HeaderAttribute("Visual", order = 1)]
        public Text textHealth;
        public Text textScoreBonus;
        public Text textGoldBonus;
        /// <summary>
        /// Menu hero instance. ShowSelectedMainHero destroys and rebuilds it, and StartGame
        /// triggers its Animator.
        /// </summary>
        private GameObject heroMenu;
        [SerializeField]
        private GameObject previewModel;
        [SerializeField]
        private Transform rootPreview;

        [SpaceAttribute(10f)]
        [HeaderAttribute("Skill Detail", order = 1)]
        public GameObject skillDetailPanel;
        public Text skillName;
        public Text currentLevel;
        public Text nextLevel;
        public Text currentDuration;
        public Text nextDuration;
        public Text currentCooldown;
        public Text nextCooldown;

        [SpaceAttribute(10f)]
        [SerializeField]
        [HideInInspector]
        private List<VisualSkillInfo> listSkillInfo = new List<VisualSkillInfo>(4);

        #endregion

        #region MONOBEHAVIOUR
        public override void InitCanvas()
        {
            // Refreshes every hero's lock icon and puts the selected marker only on the saved
            // hero. Then it copies the saved selection into GameplayConstructor.HeroID before
            // building the menu hero and the detail view for it.
            base.InitCanvas();
            for (int i = 0; i < listVisualCharacterInfo.Count; i++)
            {
                ShowCharacterUnlockStatus(i);
                listVisualCharacterInfo[i].iconSelected.SetActive(i == GameInit.Instance.GameDataManager.SelectedPlayCharacter.HeroID);
            }
            currentShowedID = GameInit.Instance.GameDataManager.SelectedPlayCharacter.HeroID;
            GameplayConstructor.HeroID = currentShowedID;
            ShowSelectedMainHero(currentShowedID);
            SelectCharacterToShow(currentShowedID);
            EventDispatcher.Instance.AddListener<SaleOffItemUnlockedEvent>(Handler);
        }

        /// <summary>
        /// A sale can unlock any hero, so every lock icon is refreshed. The buttons and price text
        /// of the hero on display are not redrawn here.
        /// </summary>
        private void Handler(SaleOffItemUnlockedEvent @event)
        {
            UpdateUnlockStatus();
        }

        private void UpdateUnlockStatus()
        {
            for (int i = 0; i < listVisualCharacterInfo.Count; i++)
            {
                ShowCharacterUnlockStatus(i);
            }
        }

        void OnDestroy()
        {
            EventDispatcher.Instance.RemoveListener<SaleOffItemUnlockedEvent>(Handler);
        }

        public void ShowSelectedMainHero(int selectedPlay)
        {
            listIconHero[currentHeroMenu].SetActive(false);
            // Menu prefabs are named by the raw hero ID. For example, hero 2 loads "Hero 2 Menu",
            // while ShowModel uses ID + 1 for its names.
            Destroy(heroMenu);
            heroMenu = (GameObject)Instantiate(Resources.Load(String.Format("Prefabs/Hero In Menu/Hero {0} Menu", selectedPlay)));
            currentHeroMenu = selectedPlay;
            listIconHero[selectedPlay].SetActive(true);
        }

        public void SelectCharacterToShow(int ID)
        {
            // Order matters. The init data must be loaded before ShowCharacterInfo reads the hero
            // name. ShowModel sets currentShowedID before PresentUnlockStatus compares it with
            // HeroID to decide whether the select button shows.
            LoadSpecificCharacterInitData(ID);
            ShowModel(ID);
            PresentUnlockStatus(ID);
            ShowCharacterInfo(ID);
            ShowSkillInfo(ID);
            ShowCharacterUnlockStatus(ID);
        }
        #endregion

        #region FUNCTION
        /// <summary>
        /// Waits 0.3 s and then shows the hero. It only runs when passed to StartCoroutine.
        /// </summary>
        public IEnumerator SwitchCharacterPreview(int characterID)
        {
            yield return new WaitForSeconds(.3f);
            SelectCharacterToShow(characterID);
        }

        public void UnlockCharacter()
        {
            Debug.Log("HeroID==============" + currentShowedID);

            // Each priced hero is checked for funds before ModifyAsset takes a negative amount.
            // For example, hero 1 needs 5000 gold: at 4999 gold only the error sound plays and
            // nothing changes, while 5000 leaves 0. Heroes 3 and 7 show a toast and return without
            // unlocking. IDs not listed, such as 0, reach the unlock with no charge.
            switch (currentShowedID)
            {
                case 1:
                    if (!GameInit.Instance.GameDataManager.PlayerInGameAsset.IsAssetAvailable(AssetId.GOLD_ID, 5000))
                    {
                        SoundManager.Instance.MakeSFXUISound(ESFXUI.CLICK_ERROR);
                        return;
                    }
                    GameInit.Instance.GameDataManager.PlayerInGameAsset.ModifyAsset(AssetId.GOLD_ID, -5000);
                    break;
                case 2:
                    if (!GameInit.Instance.GameDataManager.PlayerInGameAsset.IsAssetAvailable(AssetId.GEM_ID, 300))
                    {
                        SoundManager.Instance.MakeSFXUISound(ESFXUI.CLICK_ERROR);
                        return;
                    }
                    GameInit.Instance.GameDataManager.PlayerInGameAsset.ModifyAsset(AssetId.GEM_ID, -300);
                    break;
                case 3:
                    ScreenCover.ShowToast("签到七天后获得");
                    return;
                case 4:
                    if (!GameInit.Instance.GameDataManager.PlayerInGameAsset.IsAssetAvailable(AssetId.GOLD_ID, 15000))
                    {
                        SoundManager.Instance.MakeSFXUISound(ESFXUI.CLICK_ERROR);
                        return;
                    }
                    GameInit.Instance.GameDataManager.PlayerInGameAsset.ModifyAsset(AssetId.GOLD_ID, -15000);
                    break;
                case 5:
                    if (!GameInit.Instance.GameDataManager.PlayerInGameAsset.IsAssetAvailable(AssetId.GOLD_ID, 30000))
                    {
                        SoundManager.Instance.MakeSFXUISound(ESFXUI.CLICK_ERROR);
                        return;
                    }
                    GameInit.Instance.GameDataManager.PlayerInGameAsset.ModifyAsset(AssetId.GOLD_ID, -30000);
                    break;
                case 6:
                    if (!GameInit.Instance.GameDataManager.PlayerInGameAsset.IsAssetAvailable(AssetId.GOLD_ID, 3000))
                    {
                        SoundManager.Instance.MakeSFXUISound(ESFXUI.CLICK_ERROR);
                        return;
                    }
                    GameInit.Instance.GameDataManager.PlayerInGameAsset.ModifyAsset(AssetId.GOLD_ID, -3000);
                    break;
                case 7:
                    ScreenCover.ShowToast("签到三天后获得");
                    return;
                case 8:
                    if (!GameInit.Instance.GameDataManager.PlayerInGameAsset.IsAssetAvailable(AssetId.GEM_ID, 500))
                    {
                        SoundManager.Instance.MakeSFXUISound(ESFXUI.CLICK_ERROR);
                        return;
                    }
                    GameInit.Instance.GameDataManager.PlayerInGameAsset.ModifyAsset(AssetId.GEM_ID, -500);
                    break;
                default:
                    break;
            }

            // Reached only by paths that got past the price check.
            SoundManager.Instance.MakeSFXUISound(SoundManager.ESfxUi.BUTTON_CLICK);
            GameInit.Instance.GameDataManager.UnlockCharacter(currentShowedID);
            GameInit.Instance.GameDataManager.GameStatistics.CharacterUnlocked += 1;
            buttonUnlock.SetActive(false);
            buttonTry.SetActive(false);
            textGoldBonus.gameObject.SetActive(true);
            ShowCharacterUnlockStatus(currentShowedID);
            // Makes the newly unlocked hero the played one, because SelectMainCharacter works on
            // currentShowedID.
            SelectMainCharacter();
            StartCoroutine(canvasQuest.UpdateSpecificQuestStatus(EMainQuest.UNLOCKCHARACTER));
            AnalyticsManager.UnlockHero(currentShowedID);
        }

        /// <summary>
        /// Unlock path that charges nothing, used by ReceiveResult once a purchase reports success.
        /// It hides the lock icon directly instead of re-reading the data.
        /// </summary>
        public void SuccessUnlockCharacter(int characterID)
        {
            GameInit.Instance.GameDataManager.UnlockCharacter(characterID);
            SoundManager.Instance.MakeSFXUISound(SoundManager.ESfxUi.BUTTON_CLICK);
            buttonUnlock.SetActive(false);
            buttonTry.SetActive(false);
            textGoldBonus.gameObject.SetActive(true);
            listVisualCharacterInfo[characterID].iconLock.SetActive(false);
            SelectMainCharacter();
            StartCoroutine(canvasQuest.UpdateSpecificQuestStatus(EMainQuest.UNLOCKCHARACTER));
            GameInit.Instance.GameDataManager.GameStatistics.CharacterUnlocked += 1;
            AnalyticsManager.UnlockHero(characterID);
        }

        public void TryUpgradeSkill(int skillID)
        {
            // A locked hero makes the unlock button flash and stops here.
            if (!CheckForAvailableCharacter())
            {
                return;
            }

            // While the upgrade effect is still playing, further taps are ignored, so one tap
            // cannot charge twice.
            if (listSkillInfo[skillID].upgradeFx.isPlaying)
            {
                return;
            }

            int price = GetSkillUpgradePrice(skillID);

            if (!GameInit.Instance.GameDataManager.PlayerInGameAsset.IsAssetAvailable(AssetId.GOLD_ID, price))
            {
                SoundManager.Instance.MakeSFXUISound(ESFXUI.CLICK_ERROR);
                return;
            }
            GameInit.Instance.GameDataManager.PlayerInGameAsset.ModifyAsset(AssetId.GOLD_ID, -price);
            SoundManager.Instance.MakeSFXUISound(ESFXUI.NOTIFICATION);
            listSkillInfo[skillID].upgradeFx.Play();
            GameInit.Instance.GameDataManager.UpgradeCharacterSkill(currentShowedID, skillID);
            // Redraws the labels so the level and the next price reflect the upgrade.
            ShowSkillInfo(currentShowedID);
            AnalyticsManager.SendEvent("Upgrade Skill Hero " + currentShowedID, "On Click", "Skill " + skillID);
        }

        private int GetSkillUpgradePrice(int skillID)
        {
            // LevelSkill is 1-based and SkillDataLevel is 0-based. The price stored at the current
            // level's entry is the cost of the next level, so level 1 reads entry 0. The max-level
            // case never gets here, because ShowSkillInfo hides the upgrade button at max level.
            int skillLevel = GameInit.Instance.GameDataManager.GetCharacterData(currentShowedID).LevelSkill[skillID] - 1;
            return listSkillInfo[skillID].manualSkillData.SkillDataLevel[skillLevel].Price;
        }


        /// <summary>
        /// Makes the hero on display the played one, and does nothing if it already is. It moves
        /// the selected marker from the old hero to the new one, rebuilds the menu hero and saves
        /// the choice. It does not check that the hero is unlocked.
        /// </summary>
        public void SelectMainCharacter()
        {
            if (GameplayConstructor.HeroID == currentShowedID)
            {
                return;
            }

            VisualCharacterInfo characterInfo = listVisualCharacterInfo[GameplayConstructor.HeroID];
            characterInfo.iconSelected.SetActive(false);
            GameplayConstructor.HeroID = currentShowedID;
            listVisualCharacterInfo[GameplayConstructor.HeroID].iconSelected.SetActive(true);
            buttonSelect.gameObject.SetActive(false);
            ShowSelectedMainHero(currentShowedID);
            GameInit.Instance.GameDataManager.SelectedPlayCharacter.HeroID = currentShowedID;
            AnalyticsManager.SendEvent("Select Hero", "On Click", "Hero " + currentShowedID);
        }

        /// <summary>
        /// Same as the overload above, but it first points currentShowedID at charID. It does not
        /// redraw the stats, skills or preview.
        /// </summary>
        public void SelectMainCharacter(int charID)
        {
            if (GameplayConstructor.HeroID == charID)
            {
                return;
            }
            currentShowedID = charID;
            VisualCharacterInfo characterInfo = listVisualCharacterInfo[GameplayConstructor.HeroID];
            characterInfo.iconSelected.SetActive(false);
            GameplayConstructor.HeroID = currentShowedID;
            listVisualCharacterInfo[GameplayConstructor.HeroID].iconSelected.SetActive(true);
            buttonSelect.gameObject.SetActive(false);
            ShowSelectedMainHero(currentShowedID);
            GameInit.Instance.GameDataManager.SelectedPlayCharacter.HeroID = currentShowedID;
            AnalyticsManager.SendEvent("Select Hero", "On Click", "Hero " + charID);
        }
        public void SetMainCharacterIndex()
        {
            int characterID = GameplayConstructor.HeroID;
            CharacterData characterData = GameInit.Instance.GameDataManager.GetCharacterData(characterID);
            // These fields are added to with += rather than assigned, so the result builds on
            // whatever MainCharacterData already holds.
            MainCharacterData.Health += GameInit.Instance.GameDataManager.GetCharacterData(characterID).Health;
            MainCharacterData.GoldBonusFactor += characterData.GoldBonus;
            MainCharacterData.AddScoreSourceBonus(SoundManager.Instance.GetString("Character word"), characterData.ScoreBonus);

            // The loop runs over MainCharacterData.ListSkill.Length, so listSkillInfo needs at
            // least that many entries. Their manualSkillData must belong to the played hero, which
            // is the case when ShowSkillInfo last ran for GameplayConstructor.HeroID.
            for (int i = 0; i < MainCharacterData.ListSkill.Length; i++)
            {
                MainCharacterData.ListSkill[i].Duration = listSkillInfo[i].manualSkillData.SkillDataLevel[characterData.LevelSkill[i] - 1].Duration;
                MainCharacterData.ListSkill[i].Cooldown = listSkillInfo[i].manualSkillData.SkillDataLevel[characterData.LevelSkill[i] - 1].Cooldown;
            }
        }

        /// <summary>
        /// TryCharacter calls this by name through Invoke, so renaming it breaks that call.
        /// </summary>
        public void StartGame()
        {
            heroMenu.GetComponent<Animator>().SetTrigger(HashAnim.startHashAnim);
        }

        public void ShowSkillInfoDetail(int ID)
        {
            skillName.text = SoundManager.Instance.GetString(listSkillInfo[ID].manualSkillData.SkillName);
            int levelCount = listSkillInfo[ID].manualSkillData.SkillDataLevel.Length;
            // LevelSkill is 1-based, and levelIndex is the 0-based entry for the current level.
            int levelIndex = GameInit.Instance.GameDataManager.GetCharacterData(currentShowedID).LevelSkill[ID] - 1;
            currentLevel.text = string.Format("{0} {1}", SoundManager.Instance.GetString("Level word"), levelIndex + 1);
            currentDuration.text = string.Format("{0}: <color=#08F700FF>{1}s</color>", SoundManager.Instance.GetString("Duration word"), listSkillInfo[ID].manualSkillData.SkillDataLevel[levelIndex].Duration);
            currentCooldown.text = string.Format("{0}: <color=#08F700FF>{1}s</color>", SoundManager.Instance.GetString("Cooldown word"), listSkillInfo[ID].manualSkillData.SkillDataLevel[levelIndex].Cooldown);

            // With 3 levels and the skill at level 3, levelIndex is 2 and 2 < 2 fails, so the
            // next-level texts are cleared.
            if (levelIndex < levelCount - 1)
            {
                nextLevel.text = string.Format("{0} {1}", SoundManager.Instance.GetString("Level word"), levelIndex + 2);
                nextDuration.text = string.Format("{0}: <color=#08F700FF>{1}s</color>", SoundManager.Instance.GetString("Duration word"), listSkillInfo[ID].manualSkillData.SkillDataLevel[levelIndex + 1].Duration);
                nextCooldown.text = string.Format("{0}: <color=#08F700FF>{1}s</color>", SoundManager.Instance.GetString("Cooldown word"), listSkillInfo[ID].manualSkillData.SkillDataLevel[levelIndex + 1].Cooldown);
            }
            else
            {
                nextLevel.text = string.Empty;
                nextDuration.text = string.Empty;
                nextCooldown.text = string.Empty;
            }
            skillDetailPanel.SetActive(true);
        }

        public void TryCharacter()
        {
            // Everything below runs only when the video callback is invoked. It plays the hero on
            // display in try mode with 2 health, without unlocking it.
            CcClass.post_show_video(() =>
                    {
                        buttonTry.SetActive(false);
                        GameplayConstructor.GameMode = GameMode.TRYCHARACTER;
                        GameplayConstructor.HeroID = currentShowedID;
                        MainCharacterData.Health = 2;
                        ShowSelectedMainHero(currentShowedID);
                        CanvasController.Instance.InvokeSpecifyCanvas(EMenuCanvas.NONE);
                        currentHeroMenu = currentShowedID;
                        // The start animation is delayed 0.3 s so it begins after the canvas
                        // switch and gameplay load.
                        Invoke("StartGame", 0.3f);
                        CanvasController.Instance.LoadGameplay();
                        // Try mode gives every skill its top level whatever the owned levels are.
                        // For example, 5 levels use entry 4.
                        for (int i = 0; i < MainCharacterData.ListSkill.Length; i++)
                        {
                            int levelCount = listSkillInfo[i].manualSkillData.SkillDataLevel.Length;
                            MainCharacterData.ListSkill[i].Duration = listSkillInfo[i].manualSkillData.SkillDataLevel[levelCount - 1].Duration;
                            MainCharacterData.ListSkill[i].Cooldown = listSkillInfo[i].manualSkillData.SkillDataLevel[levelCount - 1].Cooldown;
                        }
                    });

        }
        #endregion

        #region PRIVATE METHOD

        private void LoadSpecificCharacterInitData(int characterID)
        {
            characterInitData = GameInit.Instance.GameDataManager.GetCharacterInitialization(characterID);
            // A missing entry is only logged. The field stays null, and ShowCharacterInfo then
            // fails when it reads HeroName.
            if (characterInitData == null)
            {
                Debug.LogError("WTF");
            }
        }

        private void ShowModel(int characterID)
        {
            currentShowedID = characterID;
            // Resource names here are 1-based. For example, ID 0 loads "hero1 back" and "Preview
            // Hero 1".
            Sprite heroBack = Resources.Load<Sprite>(string.Format("Texture Canvas Hero/hero{0} back", characterID + 1));
            // If the sprite is missing, the previous hero's background stays on screen.
            if (heroBack != null)
            {
                imageHeroBack.sprite = heroBack;
                imageHeroBack.SetNativeSize();
            }
            else
            {
                Debug.LogErrorFormat("<hero{0} back> null", characterID + 1);
            }

            Destroy(previewModel);
            previewModel = (GameObject)Instantiate(Resources.Load(string.Format("Prefabs/Hero In Shop/Preview Hero {0}", characterID + 1)));
            if (previewModel != null)
            {
                // Setting transform.parent keeps the world position, so the local position and
                // scale are reset right after.
                previewModel.transform.parent = rootPreview;
                previewModel.transform.localPosition = Vector3.zero;
                previewModel.transform.localScale = 120 * Vector3.one;
            }
            else
            {
                Debug.LogError("previewModel null " + characterID);
            }
        }

        private void ShowCharacterInfo(int characterID)
        {
            CharacterData characterData = GameInit.Instance.GameDataManager.GetCharacterData(characterID);
            // Bonuses are stored as fractions and shown as percent. For example, 0.15 is shown as
            // "+15%".
            textHealth.text = string.Format("{0}: <color=#08F700FF>{1}</color>", SoundManager.Instance.GetString("HP word"), characterData.Health);
            textScoreBonus.text = string.Format("{0}: <color=#08F700FF>+{1}%</color>", SoundManager.Instance.GetString("Score word"), (characterData.ScoreBonus * 100));
            textGoldBonus.text = string.Format("{0}: <color=#08F700FF>+{1}%</color>", SoundManager.Instance.GetString("Gold word"), (characterData.GoldBonus * 100));
            heroName.text = characterInitData.HeroName;
        }

        private void ShowSkillInfo(int characterID)
        {
            for (int i = 0; i < listSkillInfo.Count; i++)
            {
                // Skill assets live in folders named by the raw hero ID, one per slot. This
                // assignment is what every later price or duration lookup reads.
                listSkillInfo[i].manualSkillData = (ManualSkillData)Resources.Load("Manual Skill Data/Character " + characterID + "/Skill " + i);
                listSkillInfo[i].iconSkill.sprite = listSkillInfo[i].manualSkillData.spriteSkill;
                listSkillInfo[i].skillName.text = SoundManager.Instance.GetString(listSkillInfo[i].manualSkillData.SkillName);
                int currentLevel = GameInit.Instance.GameDataManager.GetCharacterData(characterID).LevelSkill[i];
                // Shows the current level over the level count, for example "2/5".
                listSkillInfo[i].levelSkill.text = string.Format("{0}: <color=#08F700FF>{1}/{2}</color>", SoundManager.Instance.GetString("Level word"), currentLevel, listSkillInfo[i].manualSkillData.SkillDataLevel.Length);
                listSkillInfo[i].duration.text = string.Format("{0}: <color=#08F700FF>{1}s</color>", SoundManager.Instance.GetString("Duration word"), listSkillInfo[i].manualSkillData.SkillDataLevel[currentLevel - 1].Duration);
                listSkillInfo[i].cooldown.text = string.Format("{0}: <color=#08F700FF>{1}s</color>", SoundManager.Instance.GetString("Cooldown word"), listSkillInfo[i].manualSkillData.SkillDataLevel[currentLevel - 1].Cooldown);
                // At the last level the upgrade button is hidden, which keeps GetSkillUpgradePrice
                // from reading past the end. Otherwise the price shown is the one stored at the
                // current level's entry.
                if (currentLevel == listSkillInfo[i].manualSkillData.SkillDataLevel.Length)
                {
                    listSkillInfo[i].buttonUpgrade.SetActive(false);
                    listSkillInfo[i].maxIcon.SetActive(true);
                }
                else
                {
                    listSkillInfo[i].maxIcon.SetActive(false);
                    listSkillInfo[i].price.text = listSkillInfo[i].manualSkillData.SkillDataLevel[currentLevel - 1].Price.ToString();
                    listSkillInfo[i].buttonUpgrade.SetActive(true);
                }
            }
        }

        private void PresentUnlockStatus(int characterID)
        {
            bool isAvailable = GameInit.Instance.GameDataManager.GetCharacterData(characterID).Available;
            // Unlock and try buttons show only for a locked hero. The select button shows whenever
            // the displayed hero is not the played one, even if it is locked.
            buttonUnlock.SetActive(!isAvailable);
            buttonTry.SetActive(!isAvailable);
            buttonSelect.SetActive(currentShowedID != GameplayConstructor.HeroID);
            // Shown again here; the locked priced cases below hide it.
            textGoldBonus.gameObject.SetActive(true);
            // Each locked case hides the gold icon and shows a fixed price or message text. Heroes
            // 3 and 7 leave the gold bonus text visible. Any ID outside 0 to 8 throws.
            switch (characterID)
            {
                case 0:
                case 1:
                    if (!isAvailable)
                    {
                        LoadSpecificCharacterInitData(characterID);
                        textGoldBonus.gameObject.SetActive(false);
                        iconGoldUnlock.SetActive(false);
                        textPrice.gameObject.SetActive(true);
                        textPrice.text = "5000金币";
                    }
                    return;
                case 2:
                    if (!isAvailable)
                    {
                        LoadSpecificCharacterInitData(characterID);
                        textGoldBonus.gameObject.SetActive(false);
                        iconGoldUnlock.SetActive(false);
                        textPrice.gameObject.SetActive(true);
                        textPrice.text = 300 + "钻石";
                    }
                    return;
                case 3:
                    if (!isAvailable)
                    {
                        LoadSpecificCharacterInitData(characterID);
                        iconGoldUnlock.SetActive(false);
                        textPrice.gameObject.SetActive(true);
                        textPrice.text = "签到七天后获得";
                    }
                    return;
                case 4:
                    if (!isAvailable)
                    {
                        LoadSpecificCharacterInitData(characterID);
                        textGoldBonus.gameObject.SetActive(false);
                        iconGoldUnlock.SetActive(false);
                        textPrice.gameObject.SetActive(true);
                        textPrice.text = "15000金币";
                    }
                    return;
                case 5:
                    if (!isAvailable)
                    {
                        LoadSpecificCharacterInitData(characterID);
                        textGoldBonus.gameObject.SetActive(false);
                        iconGoldUnlock.SetActive(false);
                        textPrice.gameObject.SetActive(true);
                        textPrice.text = "30000金币";
                    }
                    break;
                case 6:
                    if (!isAvailable)
                    {
                        LoadSpecificCharacterInitData(characterID);
                        textGoldBonus.gameObject.SetActive(false);
                        iconGoldUnlock.SetActive(false);
                        textPrice.gameObject.SetActive(true);
                        textPrice.text = "3000金币";
                    }
                    return;
                case 7:
                    if (!isAvailable)
                    {
                        LoadSpecificCharacterInitData(characterID);
                        iconGoldUnlock.SetActive(false);
                        textPrice.gameObject.SetActive(true);
                        textPrice.text = "签到三天后获得";
                    }
                    return;
                case 8:
                    if (!isAvailable)
                    {
                        LoadSpecificCharacterInitData(characterID);
                        textGoldBonus.gameObject.SetActive(false);
                        iconGoldUnlock.SetActive(false);
                        textPrice.gameObject.SetActive(true);
                        textPrice.text = "500钻石";
                    }
                    return;
                default:
                    throw new IndexOutOfRangeException();
            }
        }

        private void ShowCharacterUnlockStatus(int characterID)
        {
            // The lock icon mirrors the hero's Available flag.
            listVisualCharacterInfo[characterID].iconLock.SetActive(!GameInit.Instance.GameDataManager.GetCharacterData(characterID).Available);
        }
        #endregion

        #region OVERRIDE METHOD
        protected override void InvokeCanvasCallback(EMenuCanvas canvas)
        {
            // When this canvas becomes the target it redraws for the played hero, which also
            // resets currentShowedID through ShowModel. It then opens after 0.3 s. Switching to
            // any other canvas hides it. isShowing keeps repeated calls from redoing either step.
            if (canvas == thisCanvas)
            {
                if (!isShowing)
                {
                    isShowing = true;
                    SelectCharacterToShow(GameplayConstructor.HeroID);
                    // The method is looked up by the name stored in HashAnim.showCanvas.
                    Invoke(HashAnim.showCanvas, .3f);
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



        #endregion

        #region EVENT
        private IEnumerator MakeEffectButtonUnlockCoroutine()
        {
            Image im = buttonUnlock.GetComponent<Image>();
            Color newColor = new Color(1, .5f, .5f, 1);
            // Three red and white flashes of 0.08 s per half take about 0.48 s and end on white.
            for (int i = 0; i < 3; i++)
            {
                im.color = newColor;
                yield return new WaitForSeconds(.08f);
                im.color = Color.white;
                yield return new WaitForSeconds(.08f);
            }
        }

        private bool CheckForAvailableCharacter()
        {
            // A locked hero starts the unlock-button flash as a hint and returns false.
            if (GameInit.Instance.GameDataManager.GetCharacterData(currentShowedID).Available)
            {
                return true;
            }
            else
            {
                StartCoroutine(MakeEffectButtonUnlockCoroutine());
                return false;
            }
        }
        #endregion

        #region IAPOrder
        public void ReceiveResult(int resultCode)
        {
            // Only code 0 counts as success, and any other code is ignored. The unlock goes to
            // currentShowedID, so it lands on whichever hero is on display when the result
            // arrives.
            if (resultCode != 0)
            {
                return;
            }
            SuccessUnlockCharacter(currentShowedID);
        }
        #endregion


    }
}
