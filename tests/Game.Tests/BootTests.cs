/*
 * Checks that the game boots from "Story" into "Main" and that save data survives a simulated app
 * restart. Every test builds on GameTest. There, Boot loads "Story" and runs 21 s of engine time
 * until "Main" is active, and Restart resets the engine over the same per-test DataDir. So a value
 * written before a Restart and read after the next Boot has to come back from the save folder.
 * Tests change data through Data and PlayerPrefs, advance time with Run, then check scene names,
 * wallet values, events and popups.
 */
using System;
using Object = UnityEngine.Object;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using GameEvent;
using Publish;
using UI.Common.Popups;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    public class BootTests : GameTest
    {
        [Fact]
        public void StoryBootsIntoMainKeepingOneGameInit()
        {
            SceneManager.LoadScene("Story");
            // One step lets the loaded scene's objects exist before FindObjectOfType looks for
            // them.
            Engine.Step();
            var init = Object.FindObjectOfType<GameInit>();
            Assert.NotNull(init);
            // The two Run calls bracket the switch to "Main": still "Story" after 19 s, "Main"
            // after 2 s more.
            Run(19);
            Assert.Equal("Story", SceneManager.GetActiveScene().name);
            Run(2);
            Assert.Equal("Main", SceneManager.GetActiveScene().name);
            Assert.Null(Object.FindObjectOfType<Story.CanvasStory>());
            // Assert.Same fails if "Main" brings its own GameInit copy instead of keeping the one
            // from "Story".
            Assert.Same(init, Object.FindObjectOfType<GameInit>());
            Assert.Same(init, GameInit.Instance);
        }

        [Fact]
        public void ProgressSurvivesARestart()
        {
            Boot();
            // A fresh save folder starts on hero 0 with INIT_GOLD.
            Assert.Equal(0, Data.SelectedPlayCharacter.HeroID);
            Assert.Equal(GameConfig.INIT_GOLD, Data.PlayerInGameAsset.Gold);
            Data.PlayerInGameAsset.ModifyAsset(AssetId.GOLD_ID, 123);
            // Gold is read back after the change rather than computed, so the test does not depend
            // on how ModifyAsset applies the amount.
            int gold = Data.PlayerInGameAsset.Gold;
            Data.GameStatistics.BossKilled = 4;
            Data.SelectedPlayCharacter.HeroID = 2;
            Data.UnlockPet(1);
            Data.LevelUpPet(1);
            // The level is captured rather than assumed, so the test does not depend on how much
            // LevelUpPet raises it.
            int petLevel = Data.GetPetData(1).Level;
            Data.BoughtPowerUpData.ModifyPowerUpItem(EPowerUp.MAGNET, 2);
            // Pausing comes before Restart, so anything the game writes on pause is on disk when
            // the new engine reads DataDir.
            Engine.ApplicationPause(true);

            Restart();
            Boot();
            Assert.Equal(gold, Data.PlayerInGameAsset.Gold);
            Assert.Equal(4, Data.GameStatistics.BossKilled);
            Assert.Equal(2, Data.SelectedPlayCharacter.HeroID);
            Assert.Equal(petLevel, Data.GetPetData(1).Level);
            Assert.Equal(2, Data.BoughtPowerUpData.GetPowerUpItemValue(EPowerUp.MAGNET));
        }

        [Fact]
        public void ASaveFromBeforeTheCarryListStillStartsARun()
        {
            Boot();
            Data.BoughtPowerUpData.ModifyPowerUpItem(EPowerUp.PLUSHEALTH, 1);
            // The record as an older version wrote it, without the carry list.
            var path = Path.Combine(DataDir, "BoughtPowerUp.dat");
            // Drops the whole carryPowerUps element, whether it is self-closing or has content.
            // Singleline lets .*? cross line breaks, and the lazy match stops at the first closing
            // tag.
            File.WriteAllText(path, Regex.Replace(File.ReadAllText(path), "<carryPowerUps[^>]*(/>|>.*?</carryPowerUps>)", "", RegexOptions.Singleline));
            Restart();
            Boot();
            // The waits give the menu, then the power-up canvas, then the scene change time to
            // finish.
            Run(1);
            Menu<CanvasMainMenu>().PrepareForTheRun(false);
            Run(0.4f);
            Menu<CanvasPowerUp>().StartTheGame();
            Run(5.2f);
            Assert.Equal("Gameplay", SceneManager.GetActiveScene().name);
            // Starting a run from a record with no carry list keeps the one bought PLUSHEALTH.
            Assert.Equal(1, Data.BoughtPowerUpData.GetPowerUpItemValue(EPowerUp.PLUSHEALTH));
        }

        [Fact]
        public void GameInitRefillsChipsAndStaminaAndUnlocksLoginDayHeroes()
        {
            Boot();
            var asset = Data.PlayerInGameAsset;
            // Adding minus the current count brings chips to exactly zero.
            asset.ModifyAsset(AssetId.CHIP_ID, -asset.Chip);
            Run(1);
            Assert.Equal(0, asset.Chip);
            // A stored time one minute in the past, as FileTime ticks in a string, is read under
            // "rewawtime"; within 0.1 s the chips are back at 3.
            PlayerPrefs.SetString("rewawtime", DateTime.Now.AddMinutes(-1).ToFileTime().ToString());
            Run(0.1f);
            Assert.Equal(3, asset.Chip);

            // Sets stamina to exactly 1 by adding the difference from the current value.
            asset.ModifyAsset(AssetId.STAMINA_ID, 1 - asset.Stamina);
            PlayerPrefs.SetFloat("StaminaTime", 3);
            Run(4);
            // With "StaminaTime" at 3, four seconds add one point: 1 becomes 2.
            Assert.Equal(2, asset.Stamina);

            Assert.False(Data.GetCharacterData(7).Available);
            PlayerPrefs.SetInt("DayNumber", 2);
            // DayNumber 2 and a past award time move DayNumber to 3 and unlock hero 7 but not hero
            // 3; DayNumber 6 later unlocks hero 3.
            PlayerPrefs.SetString("HeroDailyAward", DateTime.Now.AddMinutes(-1).ToFileTime().ToString());
            Run(0.1f);
            Assert.Equal(3, PlayerPrefs.GetInt("DayNumber"));
            Assert.True(Data.GetCharacterData(7).Available);
            Assert.False(Data.GetCharacterData(3).Available);
            PlayerPrefs.SetInt("DayNumber", 6);
            PlayerPrefs.SetString("HeroDailyAward", DateTime.Now.AddMinutes(-1).ToFileTime().ToString());
            Run(0.1f);
            Assert.True(Data.GetCharacterData(3).Available);
        }

        [Fact]
        public void WalletChangesSaveAndWarnWithAnUnwatchedVideoOffer()
        {
            Boot();
            var asset = Data.PlayerInGameAsset;
            var changed = new List<AssetId>();
            var warned = new List<AssetId>();
            EventDispatcher.Instance.AddListener<AssetChangedEvent>(e => changed.Add(e.AssetId));
            int gem = asset.Gem;
            asset.ModifyAsset(AssetId.GEM_ID, 7);
            // One ModifyAsset call raises exactly one AssetChangedEvent.
            Assert.Equal(new[] { AssetId.GEM_ID }, changed);
            Restart();
            Boot();
            // Restart builds a new data manager, so the old reference is re-read.
            asset = Data.PlayerInGameAsset;
            // No pause or quit came between the change and Restart, so the change was saved on its
            // own.
            Assert.Equal(gem + 7, asset.Gem);

            EventDispatcher.Instance.AddListener<AssetInvaidWarning>(e => warned.Add(e.AssetId));
            var offers = new List<ShowConfirmPopupEvent>();
            MessageBroker.Default.Receive<ShowConfirmPopupEvent>().Subscribe(offers.Add);
            int gold = asset.Gold;
            // Asking for one more gold than held fails, raises one warning for GOLD_ID and offers
            // one popup.
            Assert.False(asset.IsAssetAvailable(AssetId.GOLD_ID, gold + 1));
            Assert.Equal(new[] { AssetId.GOLD_ID }, warned);
            var offer = Assert.Single(offers);
            offer.confirmAction();
            // Confirming before an ad has been watched leaves gold unchanged; after WatchNextAd
            // the same action adds 300.
            Assert.Equal(gold, asset.Gold);
            Services.AdsManager.WatchNextAd();
            offer.confirmAction();
            Assert.Equal(gold + 300, asset.Gold);
        }
    }
}
