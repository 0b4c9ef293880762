/*
 * Tests drive the booted game's spin wheel and Tower Fortune through the same buttons, popups and
 * frame steps a player would use, then check wallet balances, which canvases are shown, and the
 * Tower Fortune manager's floor, play count and collected rewards. The helpers at the bottom click
 * only a button that is shown while input is enabled, then advance frames. They stand in for a
 * canvas's hide clip by calling OnFinishHideCanvas on each canvas still active but no longer
 * showing, so menu switches complete. Amount maps a reward's item type and id onto the wallet or
 * power-up count it credits, so a test can compare balances before and after.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.UI.Common.Popups;
using Common.Utilities;
using Example;
using Publish;
using Publish.Common;
using Publish.Common.Popups;
using Services;
using SpinWheel.Model;
using SpinWheel.UI;
using TowerFortune;
using TowerFortune.Models;
using TowerFortune.Ui;
using UI.ScreenCover;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    // The spin wheel and Tower Fortune, played from the main menu of the booted game.
    public class MiniGameTests : GameTest
    {
        [Fact]
        public void SpinSpendsAChipOnlyForAWatchedAdAndShowsTheCreditedRewardWhenTheWheelStops()
        {
            Boot();
            Open(EMenuCanvas.SPIN);
            // Every reward group is flattened into one table, and each reward's current balance is
            // recorded by reward object, so the spun reward can be checked against its own
            // starting amount.
            var table = ScriptableObjectData.SpineRewardData.SpineRewards.SelectMany(g => g.RewardGroup).ToList();
            var before = table.ToDictionary(r => r, Amount);
            int chips = Wallet.Chip;
            // Spinning without a watched ad leaves the chip count unchanged.
            Click(Spin, "Button Spin");
            Assert.Equal(chips, Wallet.Chip);

            AdsManager.WatchNextAd();
            Click(Spin, "Button Spin");
            var reward = Host.Get<List<SpinRewardItem>>(Spin, "listRewards").Single();
            Assert.Contains(reward, table);
            // A chip reward both costs and pays chips. Example: with 5 chips and a 3-chip reward,
            // 5 - 1 + 3 = 7, and its Amount goes 5 + 3 - 1 = 7. With a 100-gold reward, chips drop
            // by one and gold rises by 100.
            int spent = reward.itemType == ItemType.Asset && reward.itemId == (int)AssetId.CHIP_ID ? 1 : 0;
            Assert.Equal(chips - 1 + spent * reward.value, Wallet.Chip);
            Assert.Equal(before[reward] + reward.value - spent, Amount(reward));
            var shower = Host.Get<SpinRewardShower>(Spin, "rewardShower");
            // One second in, the shower is still hidden while the wheel turns. Eight seconds in,
            // it shows the credited value as text.
            Run(1);
            Assert.False(shower.gameObject.activeSelf);
            Run(7);
            Assert.True(shower.gameObject.activeSelf);
            Assert.Equal(reward.value.ToString(), shower.GetComponentInChildren<Text>().text);
        }

        [Fact]
        public void AWatchedVideoGivesOneChipAndStartsTheWaitBeforeTheNext()
        {
            Boot();
            Open(EMenuCanvas.SPIN);
            var video = Spin.transform.Find("Button Video Spin").GetComponent<Button>();
            var counter = Host.Get<Text>(Spin, "txtTimeCounter");
            // The video button starts hidden, so the test calls the handler directly rather than
            // through Click, which would fail on a hidden button.
            Assert.False(video.gameObject.activeSelf);
            int chips = Wallet.Chip;
            // The code never offers the button on opening; its handler gives the first chip.
            AdsManager.WatchNextAd();
            Spin.OnVideoSpinClicked();
            Assert.Equal(chips + 1, Wallet.Chip);
            // Two seconds after the chip, the countdown's parent is shown with its wait text, and
            // the video button stays hidden.
            Run(2);
            Assert.True(counter.transform.parent.gameObject.activeSelf);
            Assert.StartsWith("Next free chip in", counter.text);
            Assert.False(video.gameObject.activeSelf);
            // At ten seconds Click succeeds only if the video button is shown again, so this
            // checks that the wait has run out. The second chip then hides it again.
            Run(8);
            AdsManager.WatchNextAd();
            Click(video);
            Assert.Equal(chips + 2, Wallet.Chip);
            Assert.False(video.gameObject.activeSelf);
        }

        [Fact]
        public void TowerFortuneFirstRunIsFreeAndALaterRunCostsResourceToReset()
        {
            Boot();
            int gold = Wallet.Gold;
            // On a first run, the first popup hides the play price and no gold is taken.
            OpenTowerFortune(popup => Assert.False(Host.Get<ItemVisualUi>(popup, "resourceToPlay").gameObject.activeSelf));
            Assert.True(TF.isShowing);
            Assert.Equal(gold, Wallet.Gold);
            // Claim and then OK on the confirm popup end the run, and Settle finishes the canvas
            // switch back to the main menu.
            Click(TF, "Button Claim");
            Click(Popup("confirm").BtnClose);
            Settle();
            Assert.True(MainMenu.isShowing);

            var price = Manager.GetDatabase().ResourceToReset;
            // A repeat run prices the popup with the database's ResourceToReset object itself,
            // debits its value from gold, and counts a second play.
            OpenTowerFortune(popup => Assert.Same(price, Host.Get<ItemVisualUi>(popup, "resourceToPlay").itemData));
            Assert.True(TF.isShowing);
            Assert.Equal(gold - price.value, Wallet.Gold);
            Assert.Equal(2, Manager.PlayCount());
        }

        [Fact]
        public void ARunDealsTheFloorRewardsWithOneLosingCard()
        {
            Boot();
            OpenTowerFortune();
            Assert.Equal(1, Manager.CurrentFloor());
            Assert.All(Cards, c => Assert.True(c.gameObject.activeSelf));
            Assert.Single(Cards, c => c.reward == null);
            // FloorRewardList is read at index 1 for floor 1. Every card except the single losing
            // one must hold a reward from that floor's list.
            var floorRewards = Manager.GetDatabase().FloorRewardList[1].RewardList;
            Assert.All(Cards.Where(c => c.reward != null), c => Assert.Contains(c.reward, floorRewards));
        }

        [Fact]
        public void WinningEveryFloorCreditsTheClaimedRewardsAndStartsTheCooldown()
        {
            Boot();
            OpenTowerFortune();
            var ids = new[] { AssetId.GOLD_ID, AssetId.STAMINA_ID, AssetId.GEM_ID };
            var expected = ids.Select(id => Amount(ItemType.Asset, (int)id)).ToArray();
            int floors = Manager.GetDatabase().NumberFloor;
            // Floors 1 to NumberFloor - 1 are each won with a winning card. Array.IndexOf gives
            // -1, and the indexer then throws, if a card's reward is not gold, stamina or gem.
            for (int floor = 1; floor < floors; floor++)
            {
                Assert.Equal(floor, Manager.CurrentFloor());
                var card = Card(true);
                expected[Array.IndexOf(ids, card.reward.id)] += card.reward.value;
                Click(card.GetComponent<Button>());
                // 2.5 seconds lets the pick play out and the next floor be dealt.
                Settle(2.5f);
            }
            // nextTimeReset is zeroed before the message popup closes, so the range check below
            // proves that closing the popup wrote a new cooldown.
            var saved = Host.Get<TFUserData>(Manager, "userData");
            saved.nextTimeReset = 0;
            Click(Popup("message").BtnClose);
            // The claimed rewards are credited only once the message popup closes, not as each
            // card is picked.
            Assert.Equal(expected, ids.Select(id => Amount(ItemType.Asset, (int)id)));
            var reset = DateTime.Now.AddHours(Manager.GetDatabase().TimeToReset).Ticks;
            // The new reset must fall within the minute before now plus TimeToReset hours, which
            // is measured after the write.
            Assert.InRange(saved.nextTimeReset, reset - TimeSpan.TicksPerMinute, reset);
            Click(Popup("reward").BtnClose);
            Settle();
            Assert.True(MainMenu.isShowing);
            Assert.Equal(0, Manager.CurrentFloor());
        }

        [Fact]
        public void TheLosePanelPlaysOnForGemsOrAWatchedAdAndGivingUpReturnsToTheMainMenu()
        {
            Boot();
            OpenTowerFortune();
            var lose = Host.Get<TFLosePanel>(TF, "losePanel");
            // Gems are set to exactly the play-on price, so paying it must leave zero.
            Wallet.Gem = Manager.GetDatabase().ResourceToPlayOn.value;
            Lose();
            // On the lose panel, BtnClose asks to pay gems, and OK on the confirm popup pays and
            // deals the floor again.
            Click(lose.BtnClose);
            Click(Popup("confirm").BtnClose);
            Settle(1);
            Assert.Equal(0, Wallet.Gem);
            AssertPlayingOn(lose, 1);

            // A win moves to floor 2 before the second loss, which is played on through a watched
            // ad.
            Click(Card(true).GetComponent<Button>());
            Settle(2.5f);
            Lose();
            AdsManager.WatchNextAd();
            Click(lose, "Button Ad");
            Settle(1);
            AssertPlayingOn(lose, 2);

            Click(Card(true).GetComponent<Button>());
            Settle(2.5f);
            int gold = Wallet.Gold;
            Lose();
            // BtnConfirm gives up, but the lose panel stays until the confirm popup is answered.
            // After that the run resets to floor 0 with no collected rewards and no gold credited.
            Click(lose.BtnConfirm);
            Assert.True(lose.gameObject.activeSelf);
            Click(Popup("confirm").BtnClose);
            Settle();
            Assert.True(MainMenu.isShowing);
            Assert.Equal(0, Manager.CurrentFloor());
            Assert.Empty(Manager.CurrentReward());
            Assert.Equal(gold, Wallet.Gold);
        }

        // ---- the rules these rest on ----

        [Fact]
        public void SpinAndARepeatRunAreRefusedWhenShort()
        {
            Boot();
            Open(EMenuCanvas.SPIN);
            // Chips are emptied by subtracting the whole balance.
            Wallet.ModifyAsset(AssetId.CHIP_ID, -Wallet.Chip);
            AdsManager.WatchNextAd();
            Click(Spin, "Button Spin");
            Run(8);
            // After a refused spin, the watched ad is still available, no chip is taken and no
            // reward is shown.
            Assert.True(AdsManager.IsAvailable());
            Assert.Equal(0, Wallet.Chip);
            Assert.False(Host.Get<SpinRewardShower>(Spin, "rewardShower").gameObject.activeSelf);
            Click(Spin, "Button Back");
            Settle();

            OpenTowerFortune();
            // The free first run is used up, so the next opening has to pay.
            Click(TF, "Button Claim");
            Click(Popup("confirm").BtnClose);
            Settle();
            // Gold is one short of the reset price. Opening then shows a message popup, stays on
            // the main menu, and leaves the play count and gold untouched.
            Wallet.Gold = Manager.GetDatabase().ResourceToReset.value - 1;
            OpenTowerFortune();
            Assert.NotNull(Popup("message"));
            Assert.True(MainMenu.isShowing);
            Assert.Equal(1, Manager.PlayCount());
            Assert.Equal(Manager.GetDatabase().ResourceToReset.value - 1, Wallet.Gold);
        }

        [Fact]
        public void TheLossStaysWhenShortOfGemsOrTheAdIsNotWatched()
        {
            Boot();
            OpenTowerFortune();
            var lose = Host.Get<TFLosePanel>(TF, "losePanel");
            // One gem short: the gem play-on is refused, and pressing the ad button without a
            // watched ad also leaves the loss showing with gems unspent.
            Wallet.Gem = Manager.GetDatabase().ResourceToPlayOn.value - 1;
            Lose();
            Click(lose.BtnClose);
            Click(Popup("confirm").BtnClose);
            Click(lose, "Button Ad");
            Settle(1);
            Assert.True(lose.gameObject.activeSelf);
            Assert.Equal(Manager.GetDatabase().ResourceToPlayOn.value - 1, Wallet.Gem);
        }

        [Fact]
        public void BackIsBlockedWhileTheWheelSpinsAndReturnsToTheMainMenuAfter()
        {
            Boot();
            Open(EMenuCanvas.SPIN);
            AdsManager.WatchNextAd();
            Click(Spin, "Button Spin");
            // One frame in, the wheel is turning. Escape and Back are both ignored, so the spin
            // canvas is still showing.
            Engine.Step();
            Engine.PressKey(KeyCode.Escape);
            Click(Spin, "Button Back");
            Settle();
            Assert.True(Spin.isShowing);
            Run(8);
            // After the spin, the first Escape only dismisses the reward shower.
            Engine.PressKey(KeyCode.Escape);
            Engine.Step();
            Assert.False(Host.Get<SpinRewardShower>(Spin, "rewardShower").gameObject.activeSelf);
            // While the process cover is on, Escape is ignored. Once it is off, Escape returns to
            // the main menu and deactivates the spin canvas.
            ScreenCover.EnableProcessCover(true);
            Engine.PressKey(KeyCode.Escape);
            Settle();
            Assert.True(Spin.isShowing);
            ScreenCover.EnableProcessCover(false);
            Engine.PressKey(KeyCode.Escape);
            Settle();
            Assert.True(MainMenu.isShowing);
            Assert.False(Spin.gameObject.activeSelf);
        }

        [Fact]
        public void CollectingARewardTwiceLeavesTheRewardTableAsLoaded()
        {
            Boot();
            OpenTowerFortune();
            var db = Manager.GetDatabase();
            // Each floor's reward values are recorded first, to compare after the run.
            var table = db.FloorRewardList.SelectMany(f => f.RewardList.Select(i => i.value)).ToList();
            for (int floor = 1; floor < db.NumberFloor; floor++)
            {
                // OrderByDescending on the bool puts first any card whose reward id is already
                // collected, so the same kind is picked twice.
                var card = Cards.Where(c => c.gameObject.activeSelf && c.reward != null)
                    .OrderByDescending(c => Manager.CurrentReward().Exists(i => i.id == c.reward.id)).First();
                Click(card.GetComponent<Button>());
                Settle(2.5f);
            }
            // Fewer entries than floors won shows that repeated ids are merged into one entry. The
            // unchanged table shows the merge did not alter the loaded reward items.
            Assert.True(Manager.CurrentReward().Count < db.NumberFloor - 1);
            Assert.Equal(table, db.FloorRewardList.SelectMany(f => f.RewardList.Select(i => i.value)));
        }

        // ---- driving helpers ----

        static List<MenuCanvas> Canvases => CanvasController.Instance.listCanvas;
        static MenuCanvas MainMenu => Menu<CanvasMainMenu>();
        static SpinWheel.UI.SpinWheel Spin => Menu<SpinWheel.UI.SpinWheel>();
        static TFCanvas TF => Menu<TFCanvas>();
        /// <summary>
        /// The cards come from the canvas's private cardList field.
        /// </summary>
        static List<TFCardUi> Cards => Host.Get<List<TFCardUi>>(TF, "cardList");
        static TFManager Manager => Singleton<TFManager>.Instance;

        // Runs frames; a canvas's hide clip ends with its OnFinishHideCanvas event.
        static void Settle(float seconds = 0.5f)
        {
            Run(seconds);
            // An active canvas that is no longer showing is one whose hide clip would now be
            // playing.
            foreach (var c in Canvases.Where(c => c.gameObject.activeSelf && !c.isShowing)) c.OnFinishHideCanvas();
        }

        static void Open(EMenuCanvas canvas)
        {
            // The main menu switches by the enum value cast to its int index.
            MainMenu.SwitchToCanvas((int)canvas);
            Settle();
        }

        // The main menu's Tower Fortune button, then OK on the first popup, then the deal.
        static void OpenTowerFortune(Action<TFFirstPopup> check = null)
        {
            // One frame after the button is clicked, the first popup exists. The optional check
            // sees it before OK is pressed, and 1.5 seconds covers the deal.
            Object.FindObjectOfType<TFButtonOpenFirstPopup>().OnClicked();
            Engine.Step();
            var popup = Object.FindObjectOfType<TFFirstPopup>();
            check?.Invoke(popup);
            Click(popup.BtnClose);
            Settle(1.5f);
        }

        // A player can press only a shown button while input is on.
        static new void Click(Component root, string path) => Click(root.transform.Find(path).GetComponent<Button>());

        static void Click(Button button)
        {
            // The assertion fails the test on a hidden button or while the game's input is off.
            // After the click, one frame is run.
            Assert.True(button.gameObject.activeInHierarchy && GameEventSystem.Enable);
            button.onClick.Invoke();
            Engine.Step();
        }

        static BasePopup Popup(string kind)
        {
            // The popup's RectTransform is read from PopupManager's private field named after the
            // kind, for example "confirm" gives confirmPopupRectTransform.
            var rect = Host.Get<RectTransform>(PopupManager.Instance, kind + "PopupRectTransform");
            Assert.True(rect != null && rect.gameObject.activeInHierarchy, kind + " popup shown");
            return rect.GetComponent<BasePopup>();
        }

        /// <summary>
        /// First throws when no active card matches, so asking for a winning card on a floor
        /// without one fails.
        /// </summary>
        static TFCardUi Card(bool winning) => Cards.First(c => c.gameObject.activeSelf && (c.reward != null) == winning);

        static void Lose()
        {
            Click(Card(false).GetComponent<Button>());
            // A losing pick shows the lose panel within 0.3 seconds.
            Run(0.3f);
            Assert.True(Host.Get<TFLosePanel>(TF, "losePanel").gameObject.activeSelf);
        }

        static void AssertPlayingOn(TFLosePanel lose, int floor)
        {
            Assert.False(lose.gameObject.activeSelf);
            Assert.Equal(floor, Manager.CurrentFloor());
            // After playing on, the floor is dealt again without its losing card, so every active
            // card carries a reward.
            var dealt = Cards.Where(c => c.gameObject.activeSelf).ToList();
            Assert.Equal(Cards.Count - 1, dealt.Count);
            Assert.All(dealt, c => Assert.NotNull(c.reward));
        }

        static int Amount(SpinRewardItem r) => Amount(r.itemType, r.itemId);

        static int Amount(ItemType type, int id)
        {
            // Power-ups are counted in the bought power-up data, and the Gem item type reads the
            // wallet directly. Otherwise the id picks a wallet asset, and an unlisted id throws.
            if (type == ItemType.PowerUp) return Data.BoughtPowerUpData.GetPowerUpItemValue((EPowerUp)id);
            if (type == ItemType.Gem) return Wallet.Gem;
            switch ((AssetId)id)
            {
                case AssetId.GOLD_ID: return Wallet.Gold;
                case AssetId.STAMINA_ID: return Wallet.Stamina;
                case AssetId.DOGBONE_ID: return Wallet.DogBoneMaterial;
                case AssetId.CHIP_ID: return Wallet.Chip;
                case AssetId.GEM_ID: return Wallet.Gem;
                default: throw new ArgumentOutOfRangeException(nameof(id));
            }
        }
    }
}
