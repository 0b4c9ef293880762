using System;
using Object = UnityEngine.Object;
using System.Collections.Generic;
using GameEvent;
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
            Engine.Step();
            var init = Object.FindObjectOfType<GameInit>();
            Assert.NotNull(init);
            Run(19);
            Assert.Equal("Story", SceneManager.GetActiveScene().name);
            Run(2);
            Assert.Equal("Main", SceneManager.GetActiveScene().name);
            Assert.Null(Object.FindObjectOfType<Story.CanvasStory>());
            Assert.Same(init, Object.FindObjectOfType<GameInit>());
            Assert.Same(init, GameInit.Instance);
        }

        [Fact]
        public void ProgressSurvivesARestart()
        {
            Boot();
            Assert.Equal(0, Data.SelectedPlayCharacter.HeroID);
            Assert.Equal(GameConfig.INIT_GOLD, Data.PlayerInGameAsset.Gold);
            Data.PlayerInGameAsset.ModifyAsset(AssetId.GOLD_ID, 123);
            int gold = Data.PlayerInGameAsset.Gold;
            Data.GameStatistics.BossKilled = 4;
            Data.SelectedPlayCharacter.HeroID = 2;
            Data.UnlockPet(1);
            Data.LevelUpPet(1);
            int petLevel = Data.GetPetData(1).Level;
            Data.BoughtPowerUpData.ModifyPowerUpItem(EPowerUp.MAGNET, 2);
            Engine.ApplicationQuit();

            Restart();
            Boot();
            Assert.Equal(gold, Data.PlayerInGameAsset.Gold);
            Assert.Equal(4, Data.GameStatistics.BossKilled);
            Assert.Equal(2, Data.SelectedPlayCharacter.HeroID);
            Assert.Equal(petLevel, Data.GetPetData(1).Level);
            Assert.Equal(2, Data.BoughtPowerUpData.GetPowerUpItemValue(EPowerUp.MAGNET));
        }
    }
}
