/*
 * Drives the "Main" scene's menu canvases through their buttons and public methods, then checks
 * the wallet, saved data, gameplay setup and which scenes load. Each test begins with BootMenu,
 * and Run advances time between a switch and its checks, because canvases show and hide over time
 * rather than at once. Ad rewards and store purchases fail unless Services.AdsManager.WatchNextAd
 * or Services.InappPurchaseManager.SucceedNextPurchase is called just before, so most tests show
 * the refusal first and then the payout. Push data planted with StorePush before boot is what the
 * menus find at start.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Publish;
using UI.ScreenCover;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static Example.Host;
using static ScriptableObjectData;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    // What the "Main" scene's menus do, driven through their buttons and the methods those call.
    public class MenuTests : GameTest
    {
        /// <summary>
        /// Switches through the main menu canvas, which hides itself and shows the target. The 0.4
        /// s run gives the target time to become active; a switch back within about 0.1 s cancels
        /// the show, as the first test checks.
        /// </summary>
        static void Open(EMenuCanvas canvas)
        {
            Menu<CanvasMainMenu>().SwitchToCanvas((int)canvas);
            Run(0.4f);
        }

        // Boots into "Main" and lets its menus settle.
        static void BootMenu()
        {
            // The extra second lets the canvases that appear at start finish their show before a
            // test clicks anything.
            Boot();
            Run(1);
        }

        /// <summary>
        /// The pet is selected before the canvas opens, so the detail screen already shows that pet
        /// when it appears. The returned instance is the same one Menu gives later.
        /// </summary>
        static CanvasPetDetail OpenPetDetail(int pet)
        {
            Menu<CanvasPetDetail>().SelectDetailPet(pet);
            Open(EMenuCanvas.PETDETAIL);
            return Menu<CanvasPetDetail>();
        }

        // Back to the menu, as after a run.
        static void ReloadMain(float seconds = 1.5f)
        {
            // A short wait such as 0.2 s leaves the main menu still inactive mid-show. The 1.5 s
            // default lets it and the start-up panels settle.
            SceneManager.LoadScene("Main");
            Run(seconds);
        }

        // A push notification's data, as NotificationManager stored it before the app started.
        void StorePush(string json)
        {
            // Must run before BootMenu, because the tests expect the stored data to be acted on as
            // the menus start (the sale panel or reward notice opens during boot).
            Directory.CreateDirectory(DataDir);
            File.WriteAllText(Path.Combine(DataDir, "notifyRewardData.dat"), json);
        }

        /// <summary>
        /// Tests compare this with the HashAnim show and hide hashes. A login panel that is not due
        /// that day reads 0.
        /// </summary>
        static int State(Component component) => component.GetComponent<Animator>().StandInState;

        /// <summary>
        /// Searches inactive children too, so the last toast text can still be read after the toast
        /// has hidden itself.
        /// </summary>
        static string Toast => GameInit.Instance.GetComponentInChildren<ToastMessage>(true).textMessage.text;

        /// <summary>
        /// Only scenes loaded after this call are recorded, in load order, so it has to be called
        /// before the click or method that starts a run.
        /// </summary>
        static List<string> ScenesLoaded()
        {
            var loaded = new List<string>();
            SceneManager.sceneLoaded += (scene, mode) => loaded.Add(scene.name);
            return loaded;
        }

        [Fact]
        public void MenusSwitchAndTheAssetBarFollowsTheWallet()
        {
            BootMenu();
            ReloadMain(0.2f);
            // After the 0.2 s reload the main menu is not yet active; the further 0.5 s completes
            // its show.
            var main = Menu<CanvasMainMenu>();
            Assert.False(main.gameObject.activeSelf);
            Run(0.5f);
            Assert.True(main.isShowing && main.gameObject.activeSelf);
            Assert.Equal(HashAnim.hashShowCanvas, State(main));
            // Back within the show delay: the canvas left is never shown.
            main.SwitchToCanvas((int)EMenuCanvas.SPIN);
            Run(0.1f);
            main.SwitchToCanvas((int)EMenuCanvas.MAINMENU);
            Run(0.5f);
            Assert.False(Menu<SpinWheel.UI.SpinWheel>().gameObject.activeSelf);

            main.SwitchToCanvas((int)EMenuCanvas.SHOP);
            // The hide animation starts at once on the switch, but the canvas stays active until
            // OnFinishHideCanvas runs.
            Assert.Equal(HashAnim.hashHideCanvas, State(main));
            Run(0.4f);
            var shop = Menu<CanvasShop>();
            Assert.True(shop.isShowing && shop.gameObject.activeSelf);
            main.OnFinishHideCanvas();
            Assert.False(main.gameObject.activeSelf);

            // Stays a lazy query, so each Select reads the current label texts. The order is gold,
            // gem, stamina as current/5, then a fourth counter.
            var bar = Menu<CanvasAsset>().GetComponentsInChildren<AssetShower>().Select(s => Get<Text>(s, "txtAsset"));
            Assert.Equal(new[] { "1000", "100", "5/5", "3/3" }, bar.Select(t => t.text));
            // 1000 + 250 = 1250 gold, and stamina 5 − 2 shows "3/5" without reopening anything.
            Wallet.ModifyAsset(AssetId.GOLD_ID, 250);
            Wallet.ModifyAsset(AssetId.STAMINA_ID, -2);
            Assert.Equal(new[] { "1250", "100", "3/5", "3/3" }, bar.Select(t => t.text));
        }

        [Fact]
        public void HeroShopBrowsesUnlocksSelectsUpgradesAndTriesOnlyAfterAnAd()
        {
            BootMenu();
            Open(EMenuCanvas.CHARACTER);
            var hero = Menu<CanvasHero>();
            var icons = hero.GetComponentInChildren<ScrollViewIconCharacter>().listIconCharacterButton;
            Click(icons[2].gameObject);
            Run(0.6f);
            Assert.Equal(2, hero.currentShowedID);
            Assert.Equal("Hero 3", hero.heroName.text);
            // Hero 3 costs 300 gems. Starting from 100, adding 250 gives 350, and unlocking leaves
            // 50.
            Assert.Equal("300钻石", hero.textPrice.text);

            Wallet.ModifyAsset(AssetId.GEM_ID, 250);
            Assert.False(hero.textGoldBonus.gameObject.activeSelf);
            // Unlocking also selects the hero and passes its ID to GameplayConstructor, and it
            // shows the gold bonus text.
            Click(hero.buttonUnlock);
            Assert.True(Data.GetCharacterData(2).Available);
            Assert.True(hero.textGoldBonus.gameObject.activeSelf);
            Assert.Equal(50, Wallet.Gem);
            Assert.Equal(2, Data.SelectedPlayCharacter.HeroID);
            Assert.Equal(2, GameplayConstructor.HeroID);
            Assert.False(hero.listVisualCharacterInfo[2].iconLock.activeSelf);
            Assert.True(hero.listVisualCharacterInfo[2].iconSelected.activeSelf);

            var skill = Get<List<VisualSkillInfo>>(hero, "listSkillInfo")[1];
            // The first skill upgrade costs all 1000 starting gold and raises the level from 1 to
            // 2. The label then shows the next price, 2000.
            Click(skill.buttonUpgrade);
            Assert.Equal(2, Data.GetCharacterData(2).LevelSkill[1]);
            Assert.Equal(0, Wallet.Gold);
            Assert.Equal("2000", skill.price.text);
            hero.ShowSkillInfoDetail(1);
            Assert.Equal("Duration: <color=#08F700FF>6s</color>", hero.currentDuration.text);
            Assert.Equal("Cooldown: <color=#08F700FF>16s</color>", hero.nextCooldown.text);

            var loaded = ScenesLoaded();
            Click(icons[4].gameObject);
            Run(0.6f);
            // Without a watched ad the trial does not start, so the game mode is unchanged.
            Click(hero.buttonTry);
            Assert.NotEqual(GameMode.TRYCHARACTER, GameplayConstructor.GameMode);
            Services.AdsManager.WatchNextAd();
            Click(hero.buttonTry);
            Assert.Equal(GameMode.TRYCHARACTER, GameplayConstructor.GameMode);
            Assert.Equal(4, GameplayConstructor.HeroID);
            // The trial loads Gameplay within 5 s but leaves hero 4 locked.
            Run(5);
            Assert.Equal(new[] { "Gameplay" }, loaded);
            Assert.False(Data.GetCharacterData(4).Available);
            // The trial stage ends and the run goes back to the menu.
            Gameplay.ComponentCacher.Instance.PlayerHealth.CanBeHit = false;
            Run(40);
            Assert.Equal(new[] { "Gameplay", "Main" }, loaded);
        }

        [Fact]
        public void PetsAreSummonedSelectedFedByExchangeAndUpgradedToTheTop()
        {
            BootMenu();
            Open(EMenuCanvas.PET);
            var pet = Menu<CanvasPet>();
            var rows = pet.listVisualPetInfo;
            Wallet.ModifyAsset(AssetId.GOLD_ID, 1000);
            // With no pet owned, no upgrade button shows.
            Assert.DoesNotContain(rows, row => row.buttonUpgrade.activeSelf);
            // Summoning pet 0 costs 2000 gold, the 1000 start plus the 1000 added, and selects it.
            Click(rows[0].buttonSummon);
            Assert.True(Data.GetPetData(0).Available);
            Assert.Equal(0, Wallet.Gold);
            Run(0.6f);
            Assert.Equal(0, Data.SelectedPlayCharacter.PetID);
            // Only the selected, owned pet shows an upgrade button.
            Assert.Equal(new[] { true, false }, rows.Take(2).Select(row => row.buttonUpgrade.activeSelf));

            // One headstone costs 4 stamina, taking stamina from 5 to 1.
            pet.ExchangeMaterial((int)EPetMaterial.HEADSTONE);
            Assert.Equal(1, Wallet.Stamina);
            Assert.Equal(1, Wallet.HeadstoneMaterial);
            // 1 + 9 = 10 headstones, the summon price of pet 1. Summoning it spends all 10 and
            // makes pet 1 the gameplay pet.
            Wallet.ModifyAsset(AssetId.HEADSTONE_ID, 9);
            Click(rows[1].buttonSummon);
            Assert.True(Data.GetPetData(1).Available);
            Assert.Equal(0, Wallet.HeadstoneMaterial);
            Assert.Equal(2, Data.GameStatistics.PetUnlocked);
            Run(0.6f);
            Assert.Equal(1, GameplayConstructor.PetID);
            // Selecting pet 0 again hides pet 1's upgrade button.
            Click(rows[0].buttonSelect);
            Assert.Equal(0, Data.SelectedPlayCharacter.PetID);
            Assert.False(rows[1].buttonUpgrade.activeSelf);

            var detail = Menu<CanvasPetDetail>();
            Click(rows[0].buttonUpgrade);
            Run(0.4f);
            Assert.True(detail.isShowing);
            Wallet.ModifyAsset(AssetId.GOLD_ID, 3000);
            Click(detail.buttonUpgrade);
            // Two quick upgrade clicks give only one level; the 1.1 s wait lets the second click
            // count. The two levels cost 3000 gold together, and level 3 is the top, so the button
            // hides.
            Run(1.1f);
            Click(detail.buttonUpgrade);
            Assert.Equal(3, Data.GetPetData(0).Level);
            Assert.Equal(0, Wallet.Gold);
            Assert.Equal(1, Data.GameStatistics.PetMaxUpgraded);
            Assert.False(detail.buttonUpgrade.activeSelf);
            Run(0.1f);
            // The max-upgrade main quest becomes claimable within 0.1 s.
            Assert.True(Menu<CanvasQuest>().listVisualMainQuest[(int)EMainQuest.UPGRADEPETMAX].buttonClaim.activeSelf);
        }

        [Fact]
        public void ARunCarriesThePowerUpsHeroAndPetAndAsksForGameplay()
        {
            BootMenu();
            Data.UnlockPet(0);
            Menu<CanvasPet>().SelectMainPet(0);
            // false asks for normal mode, and the power-up screen opens before any stamina is
            // spent.
            Menu<CanvasMainMenu>().PrepareForTheRun(false);
            Run(0.4f);
            var powerUp = Menu<CanvasPowerUp>();
            Assert.True(powerUp.isShowing);
            Assert.Equal(GameMode.NORMAL, GameplayConstructor.GameMode);
            var slot = powerUp.GetComponentsInChildren<CanvasPowerUpSlotView>().Single(s => Get<EPowerUp>(s, "powerUp") == EPowerUp.PLUSHEALTH);
            // The health power-up costs 10 gems (100 → 90). It is bought into the stock and marked
            // to carry.
            Click(Get<GameObject>(slot, "buttonBuy"));
            Assert.Equal(90, Wallet.Gem);
            Assert.Equal("1", Get<Text>(slot.GetComponent<PowerUpShower>(), "txtVolume").text);
            Assert.True(Data.BoughtPowerUpData.IsCarryPowerUp(EPowerUp.PLUSHEALTH));

            var loaded = ScenesLoaded();
            // Starting spends 1 stamina (5 → 4) and uses the carried power-up, so its stock goes
            // back to 0.
            powerUp.StartTheGame();
            Assert.Equal(4, Wallet.Stamina);
            Assert.Equal(0, Data.BoughtPowerUpData.GetPowerUpItemValue(EPowerUp.PLUSHEALTH));
            Run(0.7f);
            // 0.7 s later the run's character data holds base health 3 plus 1 from the power-up, a
            // gold bonus of 0.1 + 0.05, a score bonus of 0.1 and a 0.5 s first-skill cooldown.
            Assert.Equal(3 + 1, MainCharacterData.Health);
            Assert.Equal(0.1f + 0.05f, MainCharacterData.GoldBonusFactor, 4);
            Assert.Equal(0.1f, MainCharacterData.ScoreBonusFactor, 4);
            Assert.Equal(0.5f, MainCharacterData.ListSkill[0].Cooldown, 4);
            Run(4.5f);
            Assert.Equal(new[] { "Gameplay" }, loaded);
        }

        [Fact]
        public void ShopPacksAndTheSaleHeroPayOnlyForASucceededPurchase()
        {
            // The flag makes the sale panel open during boot.
            StorePush("{\"isForceShowSaleOffPanel\":true}");
            BootMenu();
            var sale = Object.FindObjectOfType<CanvasShopSaleOff>();
            Assert.Equal(HashAnim.hashShowCanvas, State(sale));
            Assert.True(sale.ListSaleItem[0].activeSelf);
            var shop = Menu<CanvasShop>();
            // Without a succeeded purchase nothing is paid. After one, the pack adds 250000 gold
            // and 500 gems.
            shop.BuyItem("PACKGOLD7");
            Assert.Equal((1000, 100), (Wallet.Gold, Wallet.Gem));
            Services.InappPurchaseManager.SucceedNextPurchase();
            shop.BuyItem("PACKGOLD7");
            Assert.Equal((251000, 600), (Wallet.Gold, Wallet.Gem));

            // The sale item named HERO2 unlocks character 1 only after a succeeded purchase. It
            // then leaves the sale list, and the hero screen drops its lock icon.
            var item = sale.ListSaleItem.Single(i => i.name == "HERO2").GetComponent<SaleOffItem>();
            item.BuyItem();
            Assert.False(Data.GetCharacterData(1).Available);
            Services.InappPurchaseManager.SucceedNextPurchase();
            item.BuyItem();
            Assert.True(Data.GetCharacterData(1).Available);
            Assert.DoesNotContain(item.gameObject, sale.ListSaleItem);
            Assert.False(Menu<CanvasHero>().listVisualCharacterInfo[1].iconLock.activeSelf);
        }

        [Fact]
        public void QuestsFollowTheStatisticsAndPayTheirRewards()
        {
            BootMenu();
            Assert.False(Menu<CanvasQuest>().claimDailyQuestRewardButton.activeSelf);
            // Sets the statistics and reports to the daily quest before the reload, so the quest
            // screen reads them as it starts again.
            Data.GameStatistics.DistanceRunAGame = 600;
            Data.GameStatistics.TotalDistanceRun = 600;
            GameInit.Instance.DailyQuestManager.ReportData(EDailyQuest.RUNAGAME, 600);
            ReloadMain();
            var quest = Menu<CanvasQuest>();
            var slots = quest.listVisualMainQuest;
            Assert.True(quest.questNotify.activeSelf);
            Assert.Equal("12%", slots[1].textProgress.text);

            // The first main quest pays 100 gold (1000 → 1100) and moves to its next target, whose
            // reward is 200. Claiming also sets the single-run distance back to 0.
            Click(slots[0].buttonClaim);
            Assert.Equal(1100, Wallet.Gold);
            Assert.Equal(1, Data.MainQuestData.listMainQuestStatus[0].CurrentTargetIndex);
            Assert.Equal(0, Data.GameStatistics.DistanceRunAGame);
            Assert.Equal("200", slots[0].textReward.text);
            Assert.True(slots[0].progressBar.activeSelf);

            // The daily quest pays 200 gold and 1 stamina, then moves to daily quest 1 and hides
            // the claim button until that quest is done.
            Click(quest.claimDailyQuestRewardButton);
            Assert.Equal((1300, 6), (Wallet.Gold, Wallet.Stamina));
            Assert.Equal(1, GameInit.Instance.DailyQuestManager.DailyQuestData.CurrentDailyQuestID);
            Assert.Equal("Use power-ups 1 times", quest.dailyQuestContent.text);
            Assert.False(quest.claimDailyQuestRewardButton.activeSelf);
        }

        [Fact]
        public void TheDailyLoginRewardIsPaidOnceADayAndDoubledOnlyByAWatchedAd()
        {
            BootMenu();
            var daily = Object.FindObjectOfType<CanvasDailyLoginReward>();
            var confirm = Get<GameObject>(daily, "confirmPanel");
            var checks = Get<List<GameObject>>(daily, "listCheckIcon");
            Assert.Equal(HashAnim.hashShowCanvas, State(daily));
            Assert.False(confirm.activeSelf);
            Assert.DoesNotContain(checks, check => check.activeSelf);
            // Clicking the day opens the confirm panel. The claim waits for the 3 s run.
            Click(daily.transform.Find("Day 0").gameObject);
            Assert.True(confirm.activeSelf);
            Run(3);
            Click(confirm.transform.Find("Claim").gameObject);
            // Day 0 pays 500 gold (1000 → 1500) and records day 0 as claimed. The panel hides, and
            // the check icon of the first day shows.
            Assert.Equal(1500, Wallet.Gold);
            Assert.Equal(0, Data.GameStatistics.CurrentClaimedLoginReward);
            Assert.Equal(HashAnim.hashHideCanvas, State(daily));
            Assert.Equal(new[] { true, false }, checks.Take(2).Select(check => check.activeSelf));
            daily.DestroyPanelOnClose();
            Assert.False(daily.gameObject.activeSelf);

            // On the same day the panel is not shown again, so its animator state stays 0.
            ReloadMain();
            Assert.Equal(0, State(Object.FindObjectOfType<CanvasDailyLoginReward>()));

            // Moving the stored timestamp back one day makes the next reload offer the next day.
            Data.GameStatistics.ServerTimeStamp = DateTime.Now.AddDays(-1);
            ReloadMain();
            // Without a watched ad, the double-reward call still pays day 1 once: 2 stamina, 5 +
            // 2.
            Object.FindObjectOfType<CanvasDailyLoginReward>().ShowAdsToGetx2Reward();
            Assert.Equal(5 + 2, Wallet.Stamina);

            Data.GameStatistics.ServerTimeStamp = DateTime.Now.AddDays(-1);
            ReloadMain();
            Services.AdsManager.WatchNextAd();
            // With an ad, day 2's 1000 gold is doubled: 1500 + 2000.
            Object.FindObjectOfType<CanvasDailyLoginReward>().ShowAdsToGetx2Reward();
            Assert.Equal(1500 + 2 * 1000, Wallet.Gold);
            Assert.Equal(2, Data.GameStatistics.CurrentClaimedLoginReward);
        }

        [Fact]
        public void SettingsPersist()
        {
            BootMenu();
            Open(EMenuCanvas.SETTING);
            var setting = Menu<CanvasSetting>();
            Assert.True(setting.toggleMusic.isOn && setting.toggleSound.isOn && setting.toggleVibrate.isOn);
            // Each toggle writes its SoundManager flag at once; sound is left on.
            setting.toggleMusic.isOn = false;
            setting.toggleVibrate.isOn = false;
            Assert.False(SoundManager.musicOn || SoundManager.vibrateOn);
            Assert.True(SoundManager.soundOn);

            // After the restart the toggles read back the saved values.
            Restart();
            BootMenu();
            Open(EMenuCanvas.SETTING);
            setting = Menu<CanvasSetting>();
            Assert.False(setting.toggleMusic.isOn || setting.toggleVibrate.isOn);
            Assert.True(setting.toggleSound.isOn);
        }

        [Fact]
        public void MainMenuVideosAndAStoredPushRewardPay()
        {
            StorePush("{\"rewardKey\":\"Gold\",\"rewardValue\":50}");
            BootMenu();
            var notice = Object.FindObjectOfType<CanvasRewardNotification>();
            // The notice shows the stored gold value and opens during boot.
            Assert.Equal("x50", Get<Text>(notice, "rewardValue").text);
            Assert.Equal(HashAnim.hashShowCanvas, State(notice));
            // Closing pays the 50 gold (1000 → 1050) and clears the stored reward key so it is not
            // paid again.
            notice.ClosePanel();
            Assert.Equal(1050, Wallet.Gold);
            Assert.Equal("", NotificationManager.Instance.notificationRewardData.RewardKey);

            var main = Menu<CanvasMainMenu>();
            // No ad watched, so no gold.
            main.ShowAdsToGetGold();
            Assert.Equal(1050, Wallet.Gold);
            // The ad queued here is still unused after the reload and pays the gold button: 500
            // gold, 1050 → 1550. The button then hides.
            Services.AdsManager.WatchNextAd();
            ReloadMain();
            main = Menu<CanvasMainMenu>();
            var gold = Get<GameObject>(main, "videoGoldButton");
            var stamina = Get<GameObject>(main, "videoStaminaButton");
            Click(gold);
            Assert.Equal(1550, Wallet.Gold);
            Assert.False(gold.activeSelf);
            // No ad is left, so stamina stays 5. With a new ad it gains 3 (→ 8) and the button
            // hides.
            Click(stamina);
            Assert.Equal(5, Wallet.Stamina);
            Services.AdsManager.WatchNextAd();
            Click(stamina);
            Assert.Equal(8, Wallet.Stamina);
            Assert.False(stamina.activeSelf);
        }

        [Fact]
        public void SessionsAreCountedUntilRatedAndEscapeOpensTheQuitPopup()
        {
            BootMenu();
            ReloadMain();
            // Boot and one reload make 2. The reload after "Later" counts as 3, and after "Rate"
            // counting stops at 3.
            Assert.Equal(2, GameplayConstructor.GameCounter);
            Object.FindObjectOfType<RateAsker>().MakeChoice("Later");
            ReloadMain();
            Object.FindObjectOfType<RateAsker>().MakeChoice("Rate");
            ReloadMain();
            Assert.Equal(3, GameplayConstructor.GameCounter);
            // The count starts again with each app start; the choice is kept.
            Engine.ApplicationQuit();
            Restart();
            BootMenu();
            Assert.Equal(0, GameplayConstructor.GameCounter);

            var quit = Object.FindObjectOfType<GiftBox>();
            // Escape opens the quit popup, which can be closed and opened again. QuitGame sets
            // Engine.QuitRequested.
            Engine.PressKey(KeyCode.Escape);
            Run(0.2f);
            Assert.True(quit.popupQuitGame.activeSelf);
            quit.ClosePopupQuitGame();
            Assert.False(quit.popupQuitGame.activeSelf);
            Engine.PressKey(KeyCode.Escape);
            Run(0.2f);
            quit.QuitGame();
            Assert.True(Engine.QuitRequested);
        }

        // ---- the rules the menus rest on ----

        [Fact]
        public void HeroUnlocksAndSkillUpgradesAreRefusedWhenShortOrNotForSaleAndStopAtTheTop()
        {
            BootMenu();
            Open(EMenuCanvas.CHARACTER);
            var hero = Menu<CanvasHero>();
            var icons = hero.GetComponentInChildren<ScrollViewIconCharacter>().listIconCharacterButton;
            var skill = Get<List<VisualSkillInfo>>(hero, "listSkillInfo")[0];
            Click(icons[1].gameObject);
            Run(0.6f);
            // Hero 1 cannot be afforded, and a skill of a locked hero cannot be upgraded, so
            // nothing changes. The count of unlocked characters stays at the 1 owned at start.
            Click(hero.buttonUnlock);
            Click(skill.buttonUpgrade);
            Assert.False(Data.GetCharacterData(1).Available);
            Assert.Equal(1, Data.GetCharacterData(1).LevelSkill[0]);
            Assert.Equal(1000, Wallet.Gold);
            Assert.Equal(1, Data.GameStatistics.CharacterUnlocked);

            Wallet.ModifyAsset(AssetId.GOLD_ID, 100000);
            Wallet.ModifyAsset(AssetId.GEM_ID, 10000);
            // Heroes 3 and 7 cannot be bought with any amount. The price label shows a login text
            // instead, and the unlock click shows the same text as a toast, with no currency
            // taken.
            foreach (var (id, days) in new[] { (3, "签到七天后获得"), (7, "签到三天后获得") })
            {
                Click(icons[id].gameObject);
                Run(0.6f);
                Assert.Equal(days, hero.textPrice.text);
                Click(hero.buttonUnlock);
                Assert.Equal(days, Toast);
                Assert.False(Data.GetCharacterData(id).Available);
            }
            // The start amounts of 1000 gold and 100 gems plus those added: nothing was spent.
            Assert.Equal((101000, 10100), (Wallet.Gold, Wallet.Gem));

            Click(icons[0].gameObject);
            Run(0.6f);
            Assert.True(hero.textGoldBonus.gameObject.activeSelf);
            // The second, immediate click is ignored. After 1.1 s the next one counts, and levels
            // 2 and 3 cost 1000 + 2000, taking gold from 101000 to 98000.
            Click(skill.buttonUpgrade);
            Click(skill.buttonUpgrade);
            Assert.Equal(2, Data.GetCharacterData(0).LevelSkill[0]);
            Run(1.1f);
            Click(skill.buttonUpgrade);
            Assert.Equal(3, Data.GetCharacterData(0).LevelSkill[0]);
            Assert.Equal(98000, Wallet.Gold);
            Assert.False(skill.buttonUpgrade.activeSelf);
            Assert.True(skill.maxIcon.activeSelf);
        }

        [Fact]
        public void PetSummonsExchangesAndUpgradesAreRefusedWhenShort()
        {
            BootMenu();
            Open(EMenuCanvas.PET);
            var pet = Menu<CanvasPet>();
            Click(pet.listVisualPetInfo[0].buttonSummon);
            Click(pet.listVisualPetInfo[2].buttonSummon);
            // Pet 0 costs 2000 gold and pet 2 costs bones, and neither is held. Stamina 5 − 2 = 3
            // is below the 4 an exchange needs, so all three are refused.
            Wallet.ModifyAsset(AssetId.STAMINA_ID, -2);
            pet.ExchangeMaterial((int)EPetMaterial.HEADSTONE);
            Assert.False(Data.GetPetData(0).Available || Data.GetPetData(2).Available);
            Assert.Equal((1000, 3, 0), (Wallet.Gold, Wallet.Stamina, Wallet.HeadstoneMaterial));
            Assert.Equal(0, Data.GameStatistics.PetUnlocked);

            var detail = OpenPetDetail(2);
            Click(detail.buttonSummon);
            Assert.False(Data.GetPetData(2).Available);
            Data.UnlockPet(0);
            // 1000 − 500 leaves 500 gold, not enough for an upgrade, so the level stays 1.
            Wallet.ModifyAsset(AssetId.GOLD_ID, -500);
            detail.SelectDetailPet(0);
            Click(detail.buttonUpgrade);
            Assert.Equal(1, Data.GetPetData(0).Level);
            Assert.Equal(500, Wallet.Gold);
        }

        [Fact]
        public void HardModeWaitsForStageThreeAndARunWaitsForStamina()
        {
            BootMenu();
            var main = Menu<CanvasMainMenu>();
            var powerUp = Menu<CanvasPowerUp>();
            // Hard mode is refused with a toast below stage 3 and keeps the normal mode. At stage
            // 3 it opens the power-up screen in hard mode.
            main.PrepareForTheRun(true);
            Run(0.4f);
            Assert.Equal("Reach stage 3 to play hard mode", Toast);
            Assert.False(powerUp.isShowing);
            Assert.Equal(GameMode.NORMAL, GameplayConstructor.GameMode);
            Data.GameStatistics.HighStage = 3;
            main.PrepareForTheRun(true);
            Run(0.4f);
            Assert.True(powerUp.isShowing);
            Assert.Equal(GameMode.HARD, GameplayConstructor.GameMode);

            // 100 − 95 leaves 5 gems, too few for the first power-up, so the buy click changes
            // nothing.
            Wallet.ModifyAsset(AssetId.GEM_ID, -95);
            var slot = powerUp.GetComponentsInChildren<CanvasPowerUpSlotView>()[0];
            Click(Get<GameObject>(slot, "buttonBuy"));
            Assert.Equal(5, Wallet.Gem);
            Data.BoughtPowerUpData.ModifyPowerUpItem(EPowerUp.PLUSHEALTH, 1);
            Data.BoughtPowerUpData.AddCarryPowerUp(EPowerUp.PLUSHEALTH);
            // With stamina at 0 the start does nothing: no scene loads in 5 s, and the carried
            // power-up stays in stock.
            Wallet.ModifyAsset(AssetId.STAMINA_ID, -5);
            var loaded = ScenesLoaded();
            powerUp.StartTheGame();
            Run(5);
            Assert.Empty(loaded);
            Assert.Equal(0, Wallet.Stamina);
            Assert.Equal(1, Data.BoughtPowerUpData.GetPowerUpItemValue(EPowerUp.PLUSHEALTH));
        }

        [Fact]
        public void ASpentPowerUpsSlotOffersOnlyBuyWhenShownAgain()
        {
            BootMenu();
            var main = Menu<CanvasMainMenu>();
            var powerUp = Menu<CanvasPowerUp>();
            main.PrepareForTheRun(false);
            Run(0.4f);
            var slot = powerUp.GetComponentsInChildren<CanvasPowerUpSlotView>().Single(s => Get<EPowerUp>(s, "powerUp") == EPowerUp.MAGNET);
            var parts = new[] { "buttonBuy", "buttonUse", "coverUsing" }.Select(field => Get<GameObject>(slot, field)).ToList();
            // After a buy the slot shows only the in-use cover.
            Click(parts[0]);
            Assert.Equal(new[] { false, false, true }, parts.Select(part => part.activeSelf));

            // A run spends it, then the screen opens again.
            main.SwitchToCanvas((int)EMenuCanvas.MAINMENU);
            Run(0.4f);
            // The hide finish is called by hand so the power-up screen can show again. Once the
            // stock is spent, reopening shows only the buy button.
            powerUp.OnFinishHideCanvas();
            Data.BoughtPowerUpData.ModifyPowerUpItem(EPowerUp.MAGNET, -1);
            main.PrepareForTheRun(false);
            Run(0.4f);
            Assert.Equal(new[] { true, false, false }, parts.Select(part => part.activeSelf));
        }

        [Fact]
        public void EveryPetAndHeroUnlockCountsForItsQuest()
        {
            BootMenu();
            // 10 bones pay for pet 2's summon from the detail screen.
            Wallet.ModifyAsset(AssetId.DOGBONE_ID, 10);
            Click(OpenPetDetail(2).buttonSummon);
            Assert.True(Data.GetPetData(2).Available);
            Services.InappPurchaseManager.SucceedNextPurchase();
            Object.FindObjectOfType<CanvasShopSaleOff>().ListSaleItem.Single(i => i.name == "HERO3").GetComponent<SaleOffItem>().BuyItem();
            Assert.True(Data.GetCharacterData(2).Available);
            Assert.Equal((1, 2), (Data.GameStatistics.PetUnlocked, Data.GameStatistics.CharacterUnlocked));
            // The reload lets the quest screen read both counts and show the claim buttons for
            // both quests.
            ReloadMain();
            var slots = Menu<CanvasQuest>().listVisualMainQuest;
            Assert.True(slots[(int)EMainQuest.UNLOCKPET].buttonClaim.activeSelf);
            Assert.True(slots[(int)EMainQuest.UNLOCKCHARACTER].buttonClaim.activeSelf);
        }

        [Fact]
        public void TheLoginWeekWrapsAndAQuestEndsAfterItsLastTarget()
        {
            BootMenu();
            Data.GameStatistics.CurrentClaimedLoginReward = 6;
            Data.GameStatistics.ServerTimeStamp = DateTime.Now.AddDays(-1);
            ReloadMain();
            // After day 6 the week wraps to day 0, which pays 500 gold (1000 → 1500).
            Object.FindObjectOfType<CanvasDailyLoginReward>().GetDailyReward(1);
            Assert.Equal(0, Data.GameStatistics.CurrentClaimedLoginReward);
            Assert.Equal(1500, Wallet.Gold);

            var quest = Menu<CanvasQuest>();
            var slot = quest.listVisualMainQuest[(int)EMainQuest.KILLBOSS];
            // The kill-boss quest's targets are 1, 5 and 10 bosses, paying 100, 200 and 500. The
            // 1.1 s run lets the started status update finish before each claim.
            foreach (int bosses in new[] { 1, 5, 10 })
            {
                Data.GameStatistics.BossKilled = bosses;
                quest.StartCoroutine(quest.UpdateSpecificQuestStatus(EMainQuest.KILLBOSS));
                Run(1.1f);
                Click(slot.buttonClaim);
            }
            Assert.Equal(1500 + 100 + 200 + 500, Wallet.Gold);
            // After the last target the quest reads "Completed" and hides both its claim button
            // and its progress bar.
            Assert.Equal("Completed", slot.questContent.text);
            Assert.False(slot.buttonClaim.activeSelf || slot.progressBar.activeSelf);
        }
    }
}
