/*
 * Shows the detail panel for one pet, chosen by index. SelectDetailPet records the index and hides
 * the old ability and price texts. ShowDetailInfo then loads the pet's config asset from Resources
 * and fills in the name, the level, the ability columns, and either a summon cost (locked pet) or
 * an upgrade cost (unlocked pet). ShowPetGraphic shows the matching Spine graphic.
 * SummonSelectedPet and TryUpgradePet spend currency, change pet data in GameDataManager, report
 * quest progress and redraw the panel. Both depend on currentPetID and manualPetData from the last
 * selection. The pet index also picks entries in listPetGraphic, listSpriteMaterial and
 * canvasPet.listVisualPetInfo, and chooses the summon currency: 0 is gold and 1 to 5 each use
 * their own material.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using UnityEngine.Assertions;

namespace Publish
{
    public class CanvasPetDetail : MenuCanvas
    {
        [SerializeField] private CanvasAsset canvasAsset;

        public CanvasPet canvasPet;

        public CanvasQuest canvasQuest;

        public ParticleSystem effectUpgrade;

        /// <summary>
        /// Indexed by pet ID. ShowPetGraphic activates only the entry whose index equals the
        /// selected pet.
        /// </summary>
        public List<SkeletonGraphic> listPetGraphic;

        [Space(10f)] public Text petName;

        public Text petLevel;

        public Text price;

        public GameObject buttonSummon;

        public GameObject buttonUpgrade;

        /// <summary>
        /// Indexed by pet ID for summon costs. Entry 0 is also the icon shown next to upgrade
        /// prices once a pet is unlocked.
        /// </summary>
        [SerializeField] private List<Sprite> listSpriteMaterial;

        [SerializeField] private Image materialIcon;

        public Text specialAbility;

        [Space(10f)] public List<Text> listCurrentAbilitiesName = new List<Text>();

        [Space(10f)] public List<Text> listNextAbilitiesName = new List<Text>();

        /// <summary>
        /// Set only by SelectDetailPet. The summon, upgrade and material methods all read it, so a
        /// pet must be selected before any of them runs.
        /// </summary>
        private int currentPetID;

        /// <summary>
        /// Reassigned on every ShowDetailInfo call. It becomes null if no asset exists for the pet,
        /// and the Show methods check for that.
        /// </summary>
        private ManualPetData manualPetData;

        public void TryUpgradePet()
        {
            // While the upgrade particle effect is still playing, further clicks return here, so
            // rapid taps cannot buy several levels during one effect.
            if (effectUpgrade.isPlaying)
            {
                return;
            }

            int currentLevel = GameInit.Instance.GameDataManager.GetPetData(currentPetID).Level;
            // PetAbilityLevel is indexed by level minus one. For example, a pet at level 3 is
            // charged PetAbilityLevel[2].Price, the same entry ShowUpgradePrice displays.
            int upgradePrice = manualPetData.PetAbilityLevel[currentLevel - 1].Price;
            if (!GameInit.Instance.GameDataManager.PlayerInGameAsset.IsAssetAvailable(AssetId.GOLD_ID, upgradePrice))
            {
                SoundManager.Instance.MakeSFXUISound(ESFXUI.CLICK_ERROR);
                return;
            }

            // Gold is deducted before the level changes. The max-level check below therefore reads
            // the new level.
            GameInit.Instance.GameDataManager.PlayerInGameAsset.ModifyAsset(AssetId.GOLD_ID, -upgradePrice);
            SoundManager.Instance.MakeSFXUISound(3);
            GameInit.Instance.GameDataManager.LevelUpPet(currentPetID);
            // The statistic and quest update fire when this upgrade lands exactly on MaxLevelPet.
            // After that, ShowUpgradePrice hides the upgrade button.
            if (GameInit.Instance.GameDataManager.GetPetData(currentPetID).Level == manualPetData.MaxLevelPet)
            {
                GameInit.Instance.GameDataManager.GameStatistics.PetMaxUpgraded += 1;
                StartCoroutine(
                    canvasQuest.UpdateSpecificQuestStatus(EMainQuest.UPGRADEPETMAX)
                );
            }

            // Redraws the level text, both ability columns and the next price from the new level
            // before the effect starts.
            ShowDetailInfo(currentPetID);
            effectUpgrade.Play();
            AnalyticsManager.SendEvent("Upgrade Pet", "On Click", $"Pet {currentPetID}");
        }

        /// <summary>
        /// The ability rows and the price are cleared first. The Show methods only switch rows on,
        /// so rows left over from a previously viewed pet would otherwise stay visible.
        /// </summary>
        public void SelectDetailPet(int petID)
        {
            currentPetID = petID;
            DeactiveCurrentTextAbility();
            DeactiveNextTextAbility();
            DeactivePriceText();
            ShowDetailInfo(petID);
            ShowPetGraphic(petID);
        }

        public void SummonSelectedPet()
        {
            // The cost comes from the selected pet's config. CheckForConsumeMaterial compares it
            // against the currency that matches currentPetID and flashes the price on a shortfall.
            int payThisPrice = manualPetData.SummonPrice;
            if (!CheckForConsumeMaterial(payThisPrice))
            {
                SoundManager.Instance.MakeSFXUISound(ESFXUI.CLICK_ERROR);
                return;
            }

            ModifyMaterialData(-payThisPrice);
            SoundManager.Instance.MakeSFXUISound(ESFXUI.NOTIFICATION);
            // Once unlocked, the price area shows upgrade costs, so the icon switches to sprite 0,
            // as in ShowDetailInfo's unlocked branch.
            ShowMaterialIcon(0);
            GameInit.Instance.GameDataManager.UnlockPet(currentPetID);
            GameInit.Instance.GameDataManager.GameStatistics.PetUnlocked += 1;
            StartCoroutine(canvasQuest.UpdateSpecificQuestStatus(EMainQuest.UNLOCKPET));
            StartCoroutine(EffectSummon());
            buttonSummon.SetActive(false);
            buttonUpgrade.SetActive(true);

            // Reads the level of the newly unlocked pet so the upgrade price replaces the
            // owned/needed material text.
            int currentLevel = GameInit.Instance.GameDataManager.GetPetData(currentPetID).Level;
            ShowUpgradePrice(currentLevel);

            // Updates the pet list canvas and makes the new pet the main pet.
            canvasPet.PresentUnlockStatusFromDetail(currentPetID);
            canvasPet.SelectMainPet(currentPetID);
            AnalyticsManager.SendEvent("Unlock Pet", "On Click", $"Pet {currentPetID}");
        }

        private IEnumerator TextMaterialEffectCoroutine()
        {
            Color[] listColor = new Color[]
            {
                new Color(1f, 0.3f, 0.3f, 1f),
                new Color(1f, 0.3f, 0.3f, 1f),
                new Color(1f, 0.3f, 0.3f, 1f)
            };

            for (int i = 0; i < 3; i++)
            {
                price.color = listColor[i];
                yield return new WaitForSeconds(0.08f);
                price.color = Color.white;
                yield return new WaitForSeconds(0.08f);
            }
        }

        /// <summary>
        /// Plays the shared particle effect, then after 0.5 s turns the pet graphic from black (its
        /// locked tint in ShowPetGraphic) to white.
        /// </summary>
        private IEnumerator EffectSummon()
        {
            effectUpgrade.Play();
            yield return new WaitForSeconds(0.5f);
            listPetGraphic[currentPetID].color = Color.white;
        }

        /// <summary>
        /// Hides every graphic except the one at index petID. That one is tinted white if the pet
        /// is available and black if not.
        /// </summary>
        private void ShowPetGraphic(int petID)
        {
            for (int i = 0; i < listPetGraphic.Count; i++)
            {
                if (i == petID)
                {
                    listPetGraphic[i].gameObject.SetActive(true);
                    if (GameInit.Instance.GameDataManager.GetPetData(petID).Available)
                    {
                        listPetGraphic[i].color = Color.white;
                    }
                    else
                    {
                        listPetGraphic[i].color = Color.black;
                    }
                }
                else
                {
                    listPetGraphic[i].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Loads the config from the path "Manual Pet Data/Pet {petID}", so pet 2 reads "Manual Pet
        /// Data/Pet 2". If the asset is missing, the method returns before touching any text,
        /// leaving the previous pet's fields in place.
        /// </summary>
        private void ShowDetailInfo(int petID)
        {
            manualPetData = (ManualPetData) Resources.Load($"Manual Pet Data/Pet {petID}");
            if (manualPetData == null)
            {
                return;
            }

            petName.text = manualPetData.PetName;
            PetData petData = GameInit.Instance.GameDataManager.GetPetData(petID);
            buttonSummon.SetActive(!petData.Available);
            buttonUpgrade.SetActive(petData.Available);
            int currentLevel = petData.Level;
            // For example, level 3 of a 5-level pet gives "3/5". The same string is copied into
            // the pet list entry so both views agree.
            petLevel.text = string.Format("{0}/{1}", petData.Level, manualPetData.MaxLevelPet);
            canvasPet.listVisualPetInfo[petID].level.text = petLevel.text;
            ShowSpecialAbility();
            ShowPetIndexAtCurrentLevel(currentLevel);
            // The next level may exceed MaxLevelPet. ShowPetIndexAtNextLevel then hides the whole
            // next column.
            ShowPetIndexAtNextLevel(currentLevel + 1);
            // Locked pets show the summon cost. Pet 0 shows only the number because it is paid in
            // gold. Pets 1 to 5 show owned/needed material, e.g. "4/10".
            if (!petData.Available)
            {
                price.transform.parent.gameObject.SetActive(true);
                ShowMaterialIcon(petID);
                // A pet ID outside 0 to 5 leaves price.text as it was, which is empty after
                // SelectDetailPet.
                switch (petID)
                {
                    case 0:
                        price.text = manualPetData.SummonPrice.ToString();
                        break;
                    case 1:
                        price.text =
                            $"{GameInit.Instance.GameDataManager.PlayerInGameAsset.HeadstoneMaterial}/{manualPetData.SummonPrice}";
                        break;
                    case 2:
                        price.text =
                            $"{GameInit.Instance.GameDataManager.PlayerInGameAsset.DogBoneMaterial}/{manualPetData.SummonPrice}";
                        break;
                    case 3:
                        price.text =
                            $"{GameInit.Instance.GameDataManager.PlayerInGameAsset.HotdogMaterial}/{manualPetData.SummonPrice}";
                        break;
                    case 4:
                        price.text =
                            $"{GameInit.Instance.GameDataManager.PlayerInGameAsset.FireTailMaterial}/{manualPetData.SummonPrice}";
                        break;
                    case 5:
                        price.text =
                            $"{GameInit.Instance.GameDataManager.PlayerInGameAsset.IceStoneMaterial}/{manualPetData.SummonPrice}";
                        break;
                }
            }
            else
            {
                // Unlocked pets show icon 0 and the upgrade price for their current level.
                ShowMaterialIcon(0);
                ShowUpgradePrice(currentLevel);
            }
        }

        private void DeactiveCurrentTextAbility()
        {
            for (int i = 0; i < listCurrentAbilitiesName.Count; i++)
            {
                listCurrentAbilitiesName[i].gameObject.SetActive(false);
            }
        }

        private void DeactiveNextTextAbility()
        {
            for (int i = 0; i < listNextAbilitiesName.Count; i++)
            {
                listNextAbilitiesName[i].gameObject.SetActive(false);
            }
        }

        private void DeactivePriceText()
        {
            price.text = string.Empty;
        }

        /// <summary>
        /// Each special ability adds a "\r\n+ " prefix, so the text begins with a line break. An
        /// empty list shows the localized "Empty word" string instead.
        /// </summary>
        private void ShowSpecialAbility()
        {
            specialAbility.text = string.Empty;
            if (manualPetData.ListSpecialAbility.Count == 0)
            {
                specialAbility.text = SoundManager.Instance.GetString("Empty word");
                return;
            }

            for (int i = 0; i < manualPetData.ListSpecialAbility.Count; i++)
            {
                specialAbility.text = string.Format("{0}\r\n+ {1}<color=#08F700FF>{2}</color>",
                    specialAbility.text,
                    VisualEPetAbilityUI(manualPetData.ListSpecialAbility[i].EPetAbility),
                    VisualPetAbilityValue(manualPetData.ListSpecialAbility[i].BonusValue));
            }
        }

        /// <summary>
        /// Fills one row per ability of the level's entry, PetAbilityLevel[currentLevel - 1]. It
        /// needs currentLevel of at least 1 and at least as many rows in listCurrentAbilitiesName
        /// as that entry has abilities.
        /// </summary>
        private void ShowPetIndexAtCurrentLevel(int currentLevel)
        {
            if (manualPetData == null)
            {
                return;
            }

            for (int i = 0; i < manualPetData.PetAbilityLevel[currentLevel - 1].ListPetAbility.Count; i++)
            {
                listCurrentAbilitiesName[i].text =
                    string.Format("{0}<color=#08F700FF>{1}</color>",
                        VisualEPetAbilityUI(manualPetData.PetAbilityLevel[currentLevel - 1].ListPetAbility[i]
                            .EPetAbility),
                        VisualPetAbilityValue(manualPetData.PetAbilityLevel[currentLevel - 1].ListPetAbility[i]
                            .BonusValue)
                    );
                listCurrentAbilitiesName[i].gameObject.SetActive(true);
            }
        }

        private void ShowPetIndexAtNextLevel(int nextLevel)
        {
            if (manualPetData == null)
            {
                return;
            }

            // Below max level, the next level's rows are switched on. At or past max level, every
            // next row is hidden, so a maxed pet shows no preview.
            if (nextLevel <= manualPetData.MaxLevelPet)
            {
                for (int i = 0; i < manualPetData.PetAbilityLevel[nextLevel - 1].ListPetAbility.Count; i++)
                {
                    listNextAbilitiesName[i].text = string.Format("{0}<color=#08F700FF>{1}</color>",
                        VisualEPetAbilityUI(manualPetData.PetAbilityLevel[nextLevel - 1].ListPetAbility[i].EPetAbility),
                        VisualPetAbilityValue(manualPetData.PetAbilityLevel[nextLevel - 1].ListPetAbility[i]
                            .BonusValue));
                    listNextAbilitiesName[i].gameObject.SetActive(true);
                }
            }
            else
            {
                for (int i = 0; i < listNextAbilitiesName.Count; i++)
                {
                    listNextAbilitiesName[i].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// At max level, both the upgrade button and the price container are hidden. Otherwise the
        /// price comes from the same PetAbilityLevel entry that TryUpgradePet charges.
        /// </summary>
        private void ShowUpgradePrice(int currentLevel)
        {
            if (manualPetData == null)
            {
                return;
            }

            if (currentLevel == manualPetData.MaxLevelPet)
            {
                buttonUpgrade.SetActive(false);
                price.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                price.transform.parent.gameObject.SetActive(true);
                price.text = manualPetData.PetAbilityLevel[currentLevel - 1].Price.ToString();
            }
        }

        /// <summary>
        /// When this canvas is the target, it shows with a 0.3 s delay. When another canvas is the
        /// target, it hides. isShowing blocks repeat show or hide calls.
        /// </summary>
        protected override void InvokeCanvasCallback(EMenuCanvas canvas)
        {
            if (canvas == thisCanvas)
            {
                if (!isShowing)
                {
                    isShowing = true;
                    Invoke(HashAnim.showCanvas, 0.3f);
                }
            }
            else if (isShowing)
            {
                HideCanvas();
                isShowing = false;
            }
        }

        /// <summary>
        /// Returns a localized label followed by a green sign. The value from VisualPetAbilityValue
        /// is appended after the sign by the callers. Attack and magnet abilities get a label only,
        /// and unlisted values give an empty string.
        /// </summary>
        private string VisualEPetAbilityUI(EPetAbility petAbility)
        {
            switch (petAbility)
            {
                case EPetAbility.BONUS_GOLD:
                    return string.Format("{0}:     <color=#08F700FF>+</color>",
                        SoundManager.Instance.GetString("Gold word"));
                case EPetAbility.BONUS_SCORE:
                    return string.Format("{0}:     <color=#08F700FF>+</color>",
                        SoundManager.Instance.GetString("Score word"));
                case EPetAbility.BONUS_HEALTH:
                    return string.Format("{0} <color=#08F700FF>+</color>",
                        SoundManager.Instance.GetString("HP word"));
                case EPetAbility.REDUCECOOLDOWN:
                    return string.Format("{0} <color=#08F700FF>-</color>",
                        SoundManager.Instance.GetString("Cooldown word"));
                case EPetAbility.INCREASEDURATION:
                    return string.Format("{0} <color=#08F700FF>+</color>",
                        SoundManager.Instance.GetString("Duration word"));
                case EPetAbility.FIREATTACK:
                    return string.Format("{0}",
                        SoundManager.Instance.GetString("Pet Fire Attack"));
                case EPetAbility.ICEATTACK:
                    return string.Format("{0}",
                        SoundManager.Instance.GetString("Pet Ice Attack"));
                case EPetAbility.MAGNET:
                    return string.Format("{0}",
                        SoundManager.Instance.GetString("Pet Magnet")); 
            }

            return string.Empty;
        }

        /// <summary>
        /// Zero returns an empty string and whole numbers print as they are (5 gives "5").
        /// Fractions are shown as percentages, so 0.25 gives "25%".
        /// </summary>
        private string VisualPetAbilityValue(float abilityValue)
        {
            if (abilityValue == 0f)
            {
                return string.Empty;
            }

            if (abilityValue % 1f == 0f)
            {
                return abilityValue.ToString();
            }

            return abilityValue * 100f + "%";
        }

        private void ShowMaterialIcon(int petID)
        {
            materialIcon.sprite = listSpriteMaterial[petID];
            materialIcon.SetNativeSize();
        }

        /// <summary>
        /// Returns true when the balance that matches currentPetID covers the cost. Otherwise,
        /// including for IDs outside 0 to 5, it starts the red price flash and returns false.
        /// </summary>
        private bool CheckForConsumeMaterial(int consume)
        {
            switch (currentPetID)
            {
                case 0:
                    if (consume <= GameInit.Instance.GameDataManager.PlayerInGameAsset.Gold)
                    {
                        return true;
                    }

                    break;
                case 1:
                    if (consume <= GameInit.Instance.GameDataManager.PlayerInGameAsset.HeadstoneMaterial)
                    {
                        return true;
                    }

                    break;
                case 2:
                    if (consume <= GameInit.Instance.GameDataManager.PlayerInGameAsset.DogBoneMaterial)
                    {
                        return true;
                    }

                    break;
                case 3:
                    if (consume <= GameInit.Instance.GameDataManager.PlayerInGameAsset.HotdogMaterial)
                    {
                        return true;
                    }

                    break;
                case 4:
                    if (consume <= GameInit.Instance.GameDataManager.PlayerInGameAsset.FireTailMaterial)
                    {
                        return true;
                    }

                    break;
                case 5:
                    if (consume <= GameInit.Instance.GameDataManager.PlayerInGameAsset.IceStoneMaterial)
                    {
                        return true;
                    }

                    break;
            }
            StartCoroutine(DoMaterialPriceCoroutine());
            return false;
        }

        /// <summary>
        /// Flashes the price text red and white three times at 0.08 s per step, about 0.48 s in
        /// total.
        /// </summary>
        IEnumerator DoMaterialPriceCoroutine()
        {
            Color[] listColor = new Color[]
            {
                new Color(1f, 0.3f, 0.3f, 1f),
                new Color(1f, 0.3f, 0.3f, 1f),
                new Color(1f, 0.3f, 0.3f, 1f)
            };

            for (int i = 0; i < 3; i++)
            {
                price.color = listColor[i];
                yield return new WaitForSeconds(0.08f);
                price.color = Color.white;
                yield return new WaitForSeconds(0.08f);
            }
        }

        /// <summary>
        /// count is signed, so a negative value spends. Gold goes through ModifyAsset, while the
        /// materials are changed directly on PlayerInGameAsset. The price text is refreshed
        /// afterwards.
        /// </summary>
        private void ModifyMaterialData(int count)
        {
            switch (currentPetID)
            {
                case 0:
                    GameInit.Instance.GameDataManager.PlayerInGameAsset.ModifyAsset(AssetId.GOLD_ID, count);
                    break;
                case 1:
                    GameInit.Instance.GameDataManager.PlayerInGameAsset.HeadstoneMaterial += count;
                    break;
                case 2:
                    GameInit.Instance.GameDataManager.PlayerInGameAsset.DogBoneMaterial += count;
                    break;
                case 3:
                    GameInit.Instance.GameDataManager.PlayerInGameAsset.HotdogMaterial += count;
                    break;
                case 4:
                    GameInit.Instance.GameDataManager.PlayerInGameAsset.FireTailMaterial += count;
                    break;
                case 5:
                    GameInit.Instance.GameDataManager.PlayerInGameAsset.IceStoneMaterial += count;
                    break;
            }

            PresentMaterialAsset();
        }

        /// <summary>
        /// Uses the same formatting as ShowDetailInfo's locked branch, so the owned/needed text
        /// reflects the balance just changed.
        /// </summary>
        private void PresentMaterialAsset()
        {
            switch (currentPetID)
            {
                case 0:
                    price.text = manualPetData.SummonPrice.ToString();
                    break;
                case 1:
                    price.text =
                        $"{GameInit.Instance.GameDataManager.PlayerInGameAsset.HeadstoneMaterial}/{manualPetData.SummonPrice}";
                    break;
                case 2:
                    price.text =
                        $"{GameInit.Instance.GameDataManager.PlayerInGameAsset.DogBoneMaterial}/{manualPetData.SummonPrice}";
                    break;
                case 3:
                    price.text =
                        $"{GameInit.Instance.GameDataManager.PlayerInGameAsset.HotdogMaterial}/{manualPetData.SummonPrice}";
                    break;
                case 4:
                    price.text =
                        $"{GameInit.Instance.GameDataManager.PlayerInGameAsset.FireTailMaterial}/{manualPetData.SummonPrice}";
                    break;
                case 5:
                    price.text =
                        $"{GameInit.Instance.GameDataManager.PlayerInGameAsset.IceStoneMaterial}/{manualPetData.SummonPrice}";
                    break;
            }
        }
    }
}
