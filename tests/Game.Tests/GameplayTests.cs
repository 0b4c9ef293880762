/*
 * Plays whole runs of the "Gameplay" scene. It covers starting from the main menu, the stage and
 * boss cycle, the hero's moves, scoring, damage and revive, the results screen and pausing. It
 * also checks the revive and hard-mode rules, and that static events no longer hold destroyed
 * objects once a run is unloaded. Tests either Boot and go through the menu with PlayFromTheMenu,
 * or start directly with StartRun. They then press on-screen buttons, step the engine and read
 * components through Scene and Hero. Gold, score and statistics are checked in the run and, where
 * saving matters, again after Restart and Boot over the same save folder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Common.Pooling;
using Example;
using GameEvents;
using Gameplay;
using Gameplay.Character;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using Object = UnityEngine.Object;
using static ScriptableObjectData;

namespace Game.Tests
{
    // A run is started from the menu in the first test; the others load "Gameplay" as the menu leaves it.
    public class GameplayTests : RunTest
    {
        /// <summary>
        /// This is read on each use, so it reflects the state after the latest press or step.
        /// </summary>
        static IStickmanState State => Scene.StickmanController.CurrentState;

        // The last hits, then the fall until the overlay that follows is up.
        static CanvasSaveMe Die()
        {
            // A hit equal to the remaining health brings it to zero.
            Hit(Scene.PlayerHealth.CurrentHealth);
            var saveMe = Canvas<CanvasSaveMe>();
            // Either overlay ends the wait: after two revives only CanvasLose comes, and the
            // returned save-me canvas then stays inactive.
            StepUntil(() => saveMe.gameObject.activeSelf || Canvas<CanvasLose>().gameObject.activeSelf);
            return saveMe;
        }

        static int Gold => Wallet.Gold;

        // The main menu's play button, then the power-up screen's start, until the run is on.
        void PlayFromTheMenu()
        {
            Object.FindObjectOfType<Publish.CanvasMainMenu>().PrepareForTheRun(false);
            Run(1);
            Object.FindObjectOfType<Publish.CanvasPowerUp>().StartTheGame();
            // The hook is added only after the start, so states holds just the run's changes.
            // Eight seconds give the scene switch time to finish.
            GameStateManager.gameStateChanged += states.Add;
            Run(8);
        }

        // The player fights until the boss falls: every skill button, and the attack button with its clip's hit and end.
        static void FightTheBoss(BossController boss)
        {
            // There are at most 60 * 4 = 240 rounds, and the loop ends early once the boss's
            // health reaches zero.
            for (int i = 0; i < 60 * 4 && boss.bossHealth.CurrentHealth > 0; i++)
            {
                for (int skill = 1; skill < 4; skill++) Press("Button Skill " + skill);
                // The attack is pressed only from the run state, so each press starts a fresh
                // attack.
                if (State is StickmanRunState)
                {
                    Press("Button Attack");
                    Run(0.03f);
                    ClipDamage();
                    Run(0.15f);
                    // Ending the clip by hand returns the hero to running for the next round.
                    Scene.StickmanController.FinishAttackAnimation();
                }
                Run(0.07f);
            }
        }

        [Fact]
        public void MenuStartsARunOfTheSelectedHeroAtTheStageSpeed()
        {
            Boot();
            int stamina = Wallet.Stamina;
            PlayFromTheMenu();
            Assert.Equal("Gameplay", SceneManager.GetActiveScene().name);
            // Starting a run costs one stamina.
            Assert.Equal(stamina - 1, Wallet.Stamina);
            Assert.Equal(Data.SelectedPlayCharacter.HeroID, GameplayConstructor.HeroID);
            Assert.Equal(1, Scene.StageManager.CurrentStageData);
            // The starting speed is 7 times the stage's speedUp.
            Assert.Equal(7 * Scene.StageManager.stageData.speedUp, Scene.PlayerMovement.currentSpeed);
            Assert.IsType<StickmanRunState>(State);
            Assert.Equal(Data.GetCharacterData(GameplayConstructor.HeroID).Health, Scene.PlayerHealth.CurrentHealth);
            float x = Hero.position.x, marker = Scene.VirtualRoad.rectTransform.anchoredPosition3D.x;
            Run(1);
            // One second later the hero is 7 units further, to one decimal, and the road marker
            // has moved right.
            Assert.Equal(x + 7, Hero.position.x, 1);
            Assert.True(Scene.VirtualRoad.rectTransform.anchoredPosition3D.x > marker);
        }

        [Fact]
        public void RunFillsRecycledGroundsAdvancesTheStageAndPortalsToTheNext()
        {
            Boot();
            PlayFromTheMenu();
            var cc = Scene;
            // With hits off, the 12 seconds of running cannot end in a fall.
            cc.PlayerHealth.CanBeHit = false;
            var ground = GameObject.Find("Ground 0").transform;
            float x = ground.position.x;
            var platforms = Object.FindObjectOfType<HighGroundManager>();
            Run(12);
            // Ground 0 moving more than 19 * 3 = 57 units ahead shows it was recycled in front of
            // the hero.
            Assert.True(ground.position.x > x + 19 * 3);
            Assert.Contains(platforms.poolHighGround1.Concat(platforms.poolHighGround2).Concat(platforms.poolHighGround3),
                p => p.gameObject.activeSelf && p.position.x > Hero.position.x);
            var gold = Object.FindObjectOfType<GoldGenerator>().goldItem;
            var enemy = Host.Get<List<ObjectPoolItem>>(cc.StuffGenerater, "listEnemy")[0];
            foreach (var pooled in new[] { gold, enemy, Host.Get<ObjectPoolItem>(cc.StuffGenerater, "swordTrap") })
                Assert.NotNull(GameObject.Find(pooled.objectToPool.name + "(Clone)"));
            Assert.Equal(1, cc.StageManager.currentSubStage);
            // After 12 s the run is still in sub-stage 1 and no boss has been called.
            Assert.DoesNotContain(GameState.INVOKEBOSS, states);

            StepUntil(() => states.Contains(GameState.INVOKEBOSS), 20);
            var boss = Object.FindObjectOfType<BossController>();
            Assert.Null(boss.GetComponent<Boomerang>());
            FightTheBoss(boss);
            StepUntil(() => states.Contains(GameState.COMEOUTPORTAL), 15);
            // The whole chain from the boss's end to leaving the portal comes in exactly this
            // order.
            Assert.Equal(new[] { GameState.FINISHBOSS, GameState.KILLEDBOSS, GameState.BOSSEXPLOSE, GameState.COMEINPORTAL, GameState.SWITCHSTAGE, GameState.COMEOUTPORTAL },
                states.SkipWhile(s => s != GameState.FINISHBOSS));
            Assert.Equal(2, cc.StageManager.CurrentStageData);
            Assert.Equal(1, Data.GameStatistics.HighStage);
            // Stage 2's speed is 7 times its own speedUp, checked to three decimals.
            Assert.Equal(7 * cc.StageManager.stageData.speedUp, cc.PlayerMovement.currentSpeed, 3);
            // Stage 2 ends with the boomerang boss.
            StepUntil(() => states.Count(s => s == GameState.INVOKEBOSS) == 2, 40);
            Assert.NotNull(Object.FindObjectOfType<BossController>().GetComponent<Boomerang>());
        }

        [Fact]
        public void HeroJumpsTwiceLandsAttacksOnGroundAndInAirAndDashesToPlatforms()
        {
            var cc = StartRun();
            float ground = Hero.position.y;
            Press("Button Jump");
            Run(0.2f);
            Assert.IsType<StickmanJump1State>(State);
            Assert.True(Hero.position.y > ground + 1);
            Press("Button Jump");
            // A second press while in the air gives the double jump.
            Assert.IsType<StickmanJump2State>(State);
            Press("Button Attack");
            // The attack press in the air gives the jump attack.
            Assert.IsType<StickmanJumpAttackState>(State);
            Assert.Equal(1, cc.ListImgCDSkill[0].fillAmount);
            cc.StickmanController.FinishAttackAnimation();
            Run(2);
            Assert.IsType<StickmanRunState>(State);
            // Two seconds after the attack ends, the hero is back running at ground height,
            // checked to two decimals.
            Assert.Equal(ground, Hero.position.y, 2);
            Press("Button Attack");
            Assert.IsType<StickmanRunAttackState>(State);
            cc.PlayerBaseAttack.MakeDamage();
            var blade = Hero.Find("Impacter").gameObject;
            // The hit frame switches on the "Impacter" blade, and it is off again 0.2 s after the
            // clip ends.
            Assert.True(blade.activeSelf);
            cc.StickmanController.FinishAttackAnimation();
            Assert.IsType<StickmanRunState>(State);
            Run(0.2f);
            Assert.False(blade.activeSelf);

            var pools = Object.FindObjectOfType<HighGroundManager>();
            var platform = pools.poolHighGround1.Concat(pools.poolHighGround2).Concat(pools.poolHighGround3)
                .Where(p => p.gameObject.activeSelf && p.position.x > Hero.position.x + 3).OrderBy(p => p.position.x).First();
            // The left edge is the centre minus half the collider width; a platform at x 20 with
            // width 4 starts at 18.
            float left = platform.position.x - platform.GetComponent<BoxCollider2D>().size.x / 2;
            // Swiping 0.3 units past the edge means the dash ends over the platform.
            StepUntil(() => Hero.position.x >= left + 0.3f);
            EasyTouch.StandInSwipe(EasyTouch.SwipeDirection.Up, Vector3.zero);
            Run(0.3f);
            StepUntil(() => cc.PlayerMovement.isGrounded);
            Engine.Step();
            // One more step after landing settles the hero on the platform, more than 2 units
            // above the ground.
            Assert.True(Hero.position.y > ground + 2);
            Assert.IsType<StickmanRunState>(State);
            EasyTouch.StandInSwipe(EasyTouch.SwipeDirection.Down, Vector3.zero);
            Run(0.3f);
            // Swiping down brings the hero back to ground height within 0.3 s.
            Assert.Equal(ground, Hero.position.y, 2);
            Assert.IsType<StickmanRunState>(State);
        }

        [Fact]
        public void DistanceKillsAndMultiKillsMakeTheScoreAndGoldPickedUpIsCounted()
        {
            var cc = StartRun();
            cc.PlayerHealth.CanBeHit = false;
            int picked = 0;
            // Only gold items add to the count, by their value.
            GameplayItem.gotItem += (kind, value) => picked += kind == EGameplayItem.GOLD ? (int)value : 0;
            Run(10);
            var score = cc.PlayerScoreManager;
            // Distance scores 97 points per metre.
            Assert.Equal(score.DistanceRun * 97, score.TotalScore);
            Assert.Equal(score.TotalScore.ToString(), score.textPoint.text);
            Assert.True(picked > 0);
            // Every gold pickup counted by the event is also counted by the gold manager.
            Assert.Equal(picked, cc.PlayerGoldManager.CollectedGold);

            Foe(Hero.position.x + 1.2f);
            Foe(Hero.position.x + 1.6f);
            Press("Button Attack");
            cc.PlayerBaseAttack.MakeDamage();
            Engine.Step();
            // One attack kills both foes, 10 points each, and a "+10" text shows.
            Assert.Equal(20, score.KillingPoint);
            Assert.Contains(cc.TextMeshManager.listPointText, text => text.gameObject.activeSelf && text.text == "+10");
            Run(1.1f);
            // 1.1 s later the multi-kill bonus adds 1000.
            Assert.Equal(20 + 1000, score.KillingPoint);
            Assert.Equal(score.KillingPoint + score.DistanceRun * 97, score.TotalScore);
        }

        [Fact]
        public void HitsHurtWithFeedbackAndAWatchedAdRevivesTheFallenHero()
        {
            var cc = StartRun();
            float cameraY = ComponentCacher.CameraTrans.position.y;
            Hit(1);
            Engine.Step();
            // One hit takes health from 3 to 2, hides the third health icon and moves the camera.
            Assert.Equal(2, cc.PlayerHealth.CurrentHealth);
            Assert.False(cc.PlayerHealthBar.listIconHealthUnit[2].activeSelf);
            Assert.NotEqual(cameraY, ComponentCacher.CameraTrans.position.y);

            var saveMe = Die();
            Assert.Contains(GameState.LOSE, states);
            Assert.True(saveMe.gameObject.activeSelf);
            // The first revive costs 1000.
            Assert.Equal("1000", saveMe.textRebornCost.text);
            int gold = Gold;
            Click(saveMe, "imgVideoSaveMe");
            // Without a watched ad the click keeps the overlay up; after WatchNextAd the same
            // click closes it.
            Assert.True(saveMe.isShowing);
            Services.AdsManager.WatchNextAd();
            Click(saveMe, "imgVideoSaveMe");
            Assert.False(saveMe.isShowing);
            HideClipEnds(saveMe);
            Assert.Equal(new[] { GameState.REBORN, GameState.START }, states.SkipWhile(s => s != GameState.REBORN));
            Assert.Equal(3, cc.PlayerHealth.CurrentHealth);
            // The revive restores 3 health and leaves gold untouched.
            Assert.Equal(gold, Gold);
            Run(0.1f);
            StepUntil(() => cc.PlayerMovement.isGrounded);
            float x = Hero.position.x;
            Run(1);
            // Once grounded, the hero runs 7 units in a second again and is no longer dead.
            Assert.Equal(x + 7, Hero.position.x, 1);
            Assert.IsNotType<StickmanDieState>(State);
        }

        [Fact]
        public void ARevivedHeroKeepsItsPetWhereItWas()
        {
            StartRun(hold: true, setup: () => GameplayConstructor.PetID = 1);
            var pet = Object.FindObjectOfType<CompanionController>().transform;
            var saveMe = Die();
            float x = pet.position.x;
            Wallet.Gold = 1000;
            Click(saveMe, "Button Gold");
            HideClipEnds(saveMe);
            // Exact equality: the gold revive must not move the pet at all.
            Assert.Equal(x, pet.position.x);
        }

        [Fact]
        public void GivingUpShowsTheResultsCreditsGoldAndSavesTheScoreThenFinishReturnsToMain()
        {
            var cc = StartRun();
            Run(6);
            // Gold is collected for six seconds, and the run's gold and the wallet are noted
            // before the fall.
            int collected = cc.PlayerGoldManager.CollectedGold, gold = Gold;
            var saveMe = Die();
            int score = cc.PlayerScoreManager.TotalScore, distance = cc.PlayerScoreManager.DistanceRun;
            Click(saveMe, "Button Give Up");
            HideClipEnds(saveMe);
            Run(0.5f);
            var lose = Canvas<CanvasLose>();
            Assert.True(lose.gameObject.activeSelf);
            // Giving up credits the run's gold to the wallet and records the score as the last
            // score.
            Assert.Equal(gold + collected, Gold);
            Assert.Equal(score, Data.GameStatistics.TheLastScore);
            long pushed = 0;
            MessageBroker.Default.Receive<LBEventOnGetUserRankData>().Subscribe(e => pushed = e.playerRankData.Score);
            MessageBroker.Default.Publish(new LBEventRequestUserRankData());
            // MessageBroker delivers synchronously, so the reply has already arrived when Publish
            // returns.
            Assert.Equal(score, pushed);
            Run(2);
            // On a fresh save folder, any score is a high score.
            Assert.True(lose.iconHighScore.activeSelf);

            Click(lose, "Button Finish");
            Assert.Equal("Main", SceneManager.GetActiveScene().name);
            // Finishing does not credit the run's gold a second time.
            Assert.Equal(gold + collected, Gold);
            Engine.ApplicationQuit();
            Restart();
            Boot();
            Assert.Equal(gold + collected, Gold);
            // After quit and restart, the gold, high score and total distance all come back from
            // the save folder.
            Assert.Equal(score, Data.GameStatistics.HighScore);
            Assert.Equal(distance, Data.GameStatistics.TotalDistanceRun);
        }

        [Fact]
        public void PauseStopsTimeResumeRestoresItAndHomeReturnsToMainLeavingNoPlatformsBehind()
        {
            var cc = StartRun();
            var pause = Canvas<CanvasPause>();
            Click(cc.CanvasController, "Button Pause");
            // Pausing sets the time scale to 0 and shows the distance followed by " m".
            Assert.Equal(0, Time.timeScale);
            Assert.True(pause.gameObject.activeSelf);
            Assert.Equal(cc.PlayerScoreManager.DistanceRun + " m", pause.textCurrentDistance.text);
            float x = Hero.position.x;
            Run(1);
            // At time scale 0, a second of engine time does not move the hero.
            Assert.Equal(x, Hero.position.x);
            Click(pause, "Button Resume");
            Assert.Equal(1, Time.timeScale);
            Assert.False(pause.gameObject.activeSelf);
            Run(1);
            Assert.Equal(x + 7, Hero.position.x, 1);
            Click(cc.CanvasController, "Button Pause");
            var platforms = Object.FindObjectOfType<HighGroundManager>();
            // The platform objects are captured before Home so they can be checked after a new run
            // starts.
            var old = platforms.poolHighGround1.Concat(platforms.poolHighGround2).Concat(platforms.poolHighGround3).ToList();
            Click(pause, "Button Home");
            Assert.Equal("Main", SceneManager.GetActiveScene().name);
            Assert.Equal(1, Time.timeScale);
            StartRun();
            // Unity's == reports destroyed objects as null, so each old platform is gone.
            Assert.All(old, p => Assert.True(p == null));
        }

        // ---- the rules a run rests on ----

        [Fact]
        public void ReviveCostsAThousandThenTwoThousandAndIsOfferedTwiceAtMost()
        {
            StartRun();
            Wallet.Gold = 999;
            var saveMe = Die();
            Click(saveMe, "Button Gold");
            // 999 is below the 1000 cost, so the overlay stays and no gold is taken.
            Assert.True(saveMe.isShowing);
            Assert.Equal(999, Gold);
            Wallet.Gold = 3000;
            Click(saveMe, "Button Gold");
            // With 3000 gold, the first revive takes 1000.
            Assert.Equal(2000, Gold);
            HideClipEnds(saveMe);
            Run(2);
            Die();
            // The second revive costs 2000, which empties the remaining 2000.
            Assert.Equal("2000", saveMe.textRebornCost.text);
            Click(saveMe, "Button Gold");
            Assert.Equal(0, Gold);
            HideClipEnds(saveMe);
            Assert.Equal(2, states.Count(s => s == GameState.REBORN));
            Run(1);

            // A third fall skips the save-me overlay and goes straight to CanvasLose.
            Die();
            Assert.False(saveMe.gameObject.activeSelf);
            Assert.True(Canvas<CanvasLose>().gameObject.activeSelf);
        }

        [Fact]
        public void HardModeDoublesTheDistanceAndTheKillScores()
        {
            var cc = StartRun(setup: () => GameplayConstructor.GameMode = GameMode.HARD);
            Run(3);
            var score = cc.PlayerScoreManager;
            // Hard mode scores 97 * 2 points per metre.
            Assert.Equal(score.DistanceRun * 97 * 2, score.TotalScore);
            var foe = new GameObject("Slain Foe").AddComponent<BonusStuffGameplay>();
            foe.listBonus.Add(new BonusUnit { bonusThing = BonusStuff.COIN, bonusValue = 300 });
            foe.PlusAllBonus();
            // A 300 coin bonus counts as 600 kill points.
            Assert.Equal(600, score.KillingPoint);
            Assert.Equal(600 + score.DistanceRun * 97 * 2, score.TotalScore);
        }

        // Each hero's run with a pet and a carried magnet, its skills used, then the scene unloaded: no static
        // event of the game holds one of its objects any more.
        [Fact]
        public void NoStaticEventKeepsAnObjectOfAnUnloadedRun()
        {
            // Open generic types are skipped because reading their static fields with GetValue
            // throws. Only fields of delegate type are kept.
            var events = typeof(GameStateManager).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
                .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType)).ToList();
            // Keeps the handlers whose target is a UnityEngine.Object that compares equal to null,
            // which means destroyed, while the reference itself is still set. Static handlers have
            // no target and drop out.
            List<string> Kept() => events.SelectMany(f => ((Delegate)f.GetValue(null))?.GetInvocationList() ?? new Delegate[0],
                    (f, d) => (f, target: d.Target as Object)).Where(h => h.target is not null && h.target == null)
                .Select(h => $"{h.f.Name} keeps {h.target.GetType().Name}").ToList();
            // Handlers already held before the runs are the baseline, so only new leftovers count.
            var before = Kept();
            // Nine runs, one per hero ID from 0 to 8.
            for (int hero = 0; hero < 9; hero++)
            {
                Data.BoughtPowerUpData.ModifyPowerUpItem(EPowerUp.MAGNET, 1);
                // The magnet is bought and carried each time, so the MAGNET button the run shows
                // is there to click.
                Data.BoughtPowerUpData.AddCarryPowerUp(EPowerUp.MAGNET);
                StartRun(hero, setup: () => GameplayConstructor.PetID = 1);
                for (int skill = 1; skill < 4; skill++) Press("Button Skill " + skill);
                Click(GameObject.Find("Canvas Power Up/MAGNET"));
                Run(1);
                Unload();
                // An empty joined string means no run left anything behind; otherwise the message
                // names the hero and the field.
                Assert.Equal("", string.Join(", ", Kept().Except(before).Select(h => $"hero {hero}: {h}")));
            }
        }
    }
}
