/*
 * Tests publish popup requests on UniRx's MessageBroker, call the inventory and leaderboard
 * managers, and advance frames. They then inspect the popup copies under the main game canvas, the
 * screen cover's sorting order and alpha, and the player's balances. A popup is found by its
 * prefab name plus the "(Clone)" suffix that Unity gives instantiated copies, so a second lookup
 * can show whether the same pooled object came back. Leaderboard switches the menu to or from the
 * leaderboard canvas and fires the hide event when leaving, and PassDailyReset moves the stored
 * record a day back so the next opening counts as after the reset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Common.Utilities;
using Example;
using GameEvents;
using Inventory;
using LeaderBoardSystem;
using LeaderBoardSystem.Ui;
using Publish;
using Publish.Common;
using Publish.Common.Popups;
using UI.Common.Popups;
using UI.ScreenCover;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    public class PopupTests : GameTest
    {
        static T Popup<T>(string name) => GameMainCanvas.Instance.Find(name + "(Clone)").GetComponent<T>();
        static BasePopup Popup(string name) => Popup<BasePopup>(name);
        /// <summary>
        /// The cover canvas is read from the ScreenCover's private coverCanvas field.
        /// </summary>
        static Canvas Cover => Host.Get<Canvas>(Object.FindObjectOfType<ScreenCover>(), "coverCanvas");
        static string Text(object owner, string field) => Host.Get<Text>(owner, field).text;
        static int Order(Component popup) => popup.GetComponent<Canvas>().sortingOrder;

        // The popup is shown, on top, with the dim cover just beneath it.
        static void AssertOnTop(Component popup)
        {
            Assert.True(popup.gameObject.activeInHierarchy);
            Assert.True(Cover.enabled);
            // The cover must sit exactly one sorting order below the popup, so it dims everything
            // beneath the popup but not the popup itself.
            Assert.Equal(Order(popup) - 1, Cover.sortingOrder);
        }

        static Item Asset(AssetId id, int value) => new Item { itemType = ItemType.Asset, id = id, value = value };

        /// <summary>
        /// Each item view gives its icon sprite name and its value text joined by a space, for
        /// example "Gold 100".
        /// </summary>
        static string[] Icons(Component container) => container.GetComponentsInChildren<ItemVisualUi>()
            .Select(item => Host.Get<Image>(item, "icon").sprite.name + " " + Text(item, "value")).ToArray();

        // The menu switch to the leaderboard canvas, or back to the main menu (then the hide clip's event).
        static LBPanelUi Leaderboard(bool open)
        {
            var canvas = Host.LeaderboardPanel.GetComponentInParent<CanvasLeaderBoard>();
            canvas.SwitchToCanvas((int)(open ? EMenuCanvas.LEADERBOARD : EMenuCanvas.MAINMENU));
            Run(1.5f);
            // Leaving needs the hide event because the leaderboard canvas otherwise stays active
            // after its hide clip would have ended.
            if (!open) canvas.OnFinishHideCanvas();
            Assert.Equal(open, Host.LeaderboardPanel.gameObject.activeInHierarchy);
            return Host.LeaderboardPanel;
        }

        static LBManager Board => Singleton<LBManager>.Instance;

        // The clock passes the daily reset: the record's reset time and last record fall a day back.
        static void PassDailyReset()
        {
            var record = Host.Get<LBUserData>(Board, "userData");
            // Both the next reset and the last record time move back one day, so the record reads
            // as a full day old rather than merely past its reset.
            record.NextTimeReset -= TimeSpan.TicksPerDay;
            record.RecordTime -= TimeSpan.TicksPerDay;
        }

        // ---- popups and the screen cover ----

        [Fact]
        public void MessageConfirmAndRewardPopupsOpenOverADimCoverWithTextAndItems()
        {
            Boot();
            MessageBroker.Default.Publish(new ShowMessagePopupEvent("Saved"));
            var message = Popup("Message Popup");
            AssertOnTop(message);
            Assert.Equal("Saved", Text(message, "textContent"));
            // The cover's alpha is converted to the 0 to 255 scale and rounded before comparing.
            Assert.Equal(230, (int)Math.Round(Host.Get<Image>(Object.FindObjectOfType<ScreenCover>(), "coverPanel").color.a * 255));

            MessageBroker.Default.Publish(new ShowConfirmPopupEvent("Spend 10 gems?", () => { }));
            var confirm = Popup("Confirm Popup");
            AssertOnTop(confirm);
            Assert.Equal("Spend 10 gems?", Text(confirm, "textContent"));

            MessageBroker.Default.Publish(new ShowRewardPopupEvent("Well done", new List<Item> { Asset(AssetId.GOLD_ID, 100), Asset(AssetId.GEM_ID, 5) }, null));
            // The reward popup needs one more frame before its items can be read.
            Run(0.05f);
            var reward = Popup<ShowRewardPopup>("Reward Popup");
            AssertOnTop(reward);
            Assert.Equal("Well done", Text(reward, "textContent"));
            Assert.Equal(new[] { "Gold 100", "Gem 5" }, Icons(reward));
        }

        [Fact]
        public void ConfirmAndCancelRunOnceAlsoWhenThePooledPopupIsShownAgain()
        {
            Boot();
            int yes = 0, no = 0;
            // The first action runs on BtnClose and the second on BtnConfirm. The same request is
            // published three times.
            var request = new ShowConfirmPopupEvent("Buy?", () => yes++, () => no++);
            MessageBroker.Default.Publish(request);
            var popup = Popup("Confirm Popup");
            popup.BtnClose.onClick.Invoke();
            Assert.Equal((1, 0), (yes, no));
            Assert.False(popup.gameObject.activeSelf);

            MessageBroker.Default.Publish(request);
            // Showing again reuses the same pooled object. Its confirm button is hidden until just
            // over three seconds have passed.
            Assert.Same(popup, Popup("Confirm Popup"));
            Assert.False(popup.BtnConfirm.gameObject.activeSelf);
            Run(3.1f);
            popup.BtnConfirm.onClick.Invoke();
            // The counts (1,0), (1,1), (2,1) show that each press runs exactly one action once,
            // with no repeats carried over from earlier showings.
            Assert.Equal((1, 1), (yes, no));

            MessageBroker.Default.Publish(request);
            popup.BtnClose.onClick.Invoke();
            Assert.Equal((2, 1), (yes, no));
        }

        [Fact]
        public void TwoPopupsStackAndClosingTheTopShowsTheOneBeneath()
        {
            Boot();
            MessageBroker.Default.Publish(new ShowMessagePopupEvent("First"));
            MessageBroker.Default.Publish(new ShowConfirmPopupEvent("Second", null));
            var message = Popup("Message Popup");
            var confirm = Popup("Confirm Popup");
            // The later popup sorts above the earlier one. When the top one closes, the cover
            // moves back under the one beneath it, and after the last closes the cover is off.
            Assert.True(Order(confirm) > Order(message));
            AssertOnTop(confirm);

            confirm.BtnClose.onClick.Invoke();
            Assert.False(confirm.gameObject.activeSelf);
            AssertOnTop(message);

            message.BtnClose.onClick.Invoke();
            Assert.False(Cover.enabled);
        }

        [Fact]
        public void AToastFadesInAndOut()
        {
            Boot();
            ScreenCover.ShowToast("Not enough gems");
            var toast = Object.FindObjectOfType<ToastMessage>();
            var group = Host.Get<CanvasGroup>(toast, "groupMessage");
            Assert.Equal("Not enough gems", toast.textMessage.text);
            // The toast starts transparent and is opaque by 0.3 seconds. It is still active at 1.8
            // seconds and is gone, with alpha back to 0, by 2.3 seconds.
            Assert.Equal(0, group.alpha);
            Run(0.3f);
            Assert.Equal(1, group.alpha);
            Run(1.5f);
            Assert.True(toast.gameObject.activeSelf);
            Run(0.5f);
            Assert.False(toast.gameObject.activeSelf);
            Assert.Equal(0, group.alpha);
        }

        [Fact]
        public void TheLoadingCoverRunsItsActionOnceCovered()
        {
            Boot();
            int ran = 0;
            ScreenCover.ShowLoading(() => ran++);
            var loading = Object.FindObjectOfType<LoadingCover>();
            // The action does not run on the call. It runs once, by 0.45 seconds when the loading
            // cover is fully opaque, and not again as the cover hides.
            Assert.Equal(0, ran);
            Run(0.45f);
            Assert.Equal(1, ran);
            Assert.Equal(1, Host.Get<CanvasGroup>(loading, "canvasGroup").alpha);
            Run(1);
            Assert.False(loading.gameObject.activeSelf);
            Assert.Equal(1, ran);
        }

        // ---- rewards ----

        [Fact]
        public void AddResourcesCreditsGoldGemsAndPowerUpsAndShowsThemWhenAsked()
        {
            Boot();
            var asset = Data.PlayerInGameAsset;
            int gold = asset.Gold, gem = asset.Gem, magnet = Data.BoughtPowerUpData.GetPowerUpItemValue(EPowerUp.MAGNET);
            var items = new List<Item> { Asset(AssetId.GOLD_ID, 100), Asset(AssetId.GEM_ID, 5), new Item { itemType = ItemType.PowerUp, PowerUpId = EPowerUp.MAGNET, value = 2 } };

            // Without the second argument the resources are credited silently. With true, the same
            // amounts are credited again and a reward popup lists them.
            Singleton<InventoryManager>.Instance.AddResources(items);
            Run(0.05f);
            Assert.Equal((gold + 100, gem + 5, magnet + 2), (asset.Gold, asset.Gem, Data.BoughtPowerUpData.GetPowerUpItemValue(EPowerUp.MAGNET)));
            Assert.Null(GameMainCanvas.Instance.Find("Reward Popup(Clone)"));

            Singleton<InventoryManager>.Instance.AddResources(items, true);
            Run(0.05f);
            Assert.Equal((gold + 200, gem + 10, magnet + 4), (asset.Gold, asset.Gem, Data.BoughtPowerUpData.GetPowerUpItemValue(EPowerUp.MAGNET)));
            var popup = Popup<ShowRewardPopup>("Reward Popup");
            AssertOnTop(popup);
            Assert.Equal(new[] { "Gold 100", "Gem 5", "Magnet 2" }, Icons(popup));
        }

        // ---- leaderboard ----

        [Fact]
        public void OpeningTheLeaderboardShowsRowsOwnRankAndResetCountdown()
        {
            Boot();
            var panel = Leaderboard(true);
            // After boot the list holds one row, for the local player.
            var rows = Host.Get<RectTransform>(panel, "listContainer").GetComponentsInChildren<LBPlayerRankUi>();
            var row = Assert.Single(rows);
            Assert.Equal("Local Player", Text(row, "userNameText"));
            var own = Host.Get<LBPlayerRankUi>(panel, "useRankUi");
            Assert.Equal("Local Player", Text(own, "userNameText"));
            Assert.Equal("Rank Icon 1", Host.Get<Image>(own, "rankIconImage").sprite.name);
            // At rank 1 the player's row shows a rank icon and hides the number text.
            Assert.False(Host.Get<Text>(own, "userRankText").gameObject.activeSelf);

            // The countdown's hours, minutes and seconds are parsed and compared with the
            // manager's next reset minus now, allowing five seconds of drift.
            var countdown = Regex.Match(Text(panel, "resetTimeText"), @"^重置时间 : (\d+)h:(\d+)m:(\d+)s$");
            Assert.True(countdown.Success);
            var left = new TimeSpan(int.Parse(countdown.Groups[1].Value), int.Parse(countdown.Groups[2].Value), int.Parse(countdown.Groups[3].Value));
            Assert.InRange((TimeSpan.FromTicks(Board.NextTimeReset() - DateTime.Now.Ticks) - left).TotalSeconds, -5, 5);
        }

        [Fact]
        public void AfterTheDailyResetTheRankRewardIsCreditedOnce()
        {
            Boot();
            // A first opening and closing sets up the record before the reset is moved.
            Leaderboard(true);
            Leaderboard(false);
            var asset = Data.PlayerInGameAsset;
            int gold = asset.Gold, gem = asset.Gem;

            PassDailyReset();
            Leaderboard(true);
            // The gold and gem added after the reset match the first row of the reward table, and
            // a second opening adds nothing more.
            Assert.Equal((gold + 5000, gem + 50), (asset.Gold, asset.Gem));
            Leaderboard(false);
            Leaderboard(true);
            Assert.Equal((gold + 5000, gem + 50), (asset.Gold, asset.Gem));
        }

        [Fact]
        public void ARiseFromYesterdaysRankIsReportedOnceAsARise()
        {
            Boot();
            Leaderboard(true);
            Leaderboard(false);
            var moves = new List<string>();
            // Listeners are attached only after the first opening, so only the move seen on the
            // next opening is recorded.
            MessageBroker.Default.Receive<LBEventUserRankUp>().Subscribe(_ => moves.Add("up"));
            MessageBroker.Default.Receive<LBEventUserRankDown>().Subscribe(_ => moves.Add("down"));
            // The stored rank is set to 5, so reopening at rank 1 counts as a rise.
            Host.Get<LBUserData>(Board, "userData").userRankData.Rank = 5;
            Leaderboard(true);
            Assert.Equal(new[] { "up" }, moves);
        }

        [Fact]
        public void TheRewardTablePanelOpensAndCloses()
        {
            Boot();
            var panel = Leaderboard(true);
            var table = Host.Get<RectTransform>(panel, "panelRewardList").GetComponent<LBRewardPanel>();
            Click(panel, "Reward Button");
            Run(0.05f);
            AssertOnTop(table);
            var rows = table.GetComponentsInChildren<LBRewardRowUi>();
            // Five rows are listed. The first shows a medal with its rank text hidden, and rows
            // four and five show rank ranges.
            Assert.Equal(5, rows.Length);
            Assert.Equal("Medal 1", Host.Get<Image>(rows[0], "rankImage").sprite.name);
            Assert.False(Host.Get<Text>(rows[0], "rankText").gameObject.activeSelf);
            Assert.Equal(new[] { "Gem 50", "Gold 5000" }, Icons(rows[0]));
            Assert.Equal(new[] { "4-11", "11-51" }, rows.Skip(3).Select(r => Text(r, "rankText")));
            Assert.Equal(new[] { "Gold 500" }, Icons(rows[4]));
            Assert.Matches(@"^\d\dh:\d\dm:\d\ds$", Text(table, "resetTimeText"));

            Click(table, "Close Button");
            Assert.False(table.gameObject.activeSelf);
            Assert.False(Cover.enabled);
            Click(panel, "Reward Button");
            // Reopening the panel still gives five rows, so rows are not added twice.
            Assert.Equal(5, table.GetComponentsInChildren<LBRewardRowUi>().Length);
        }

        // ---- the rules the popups rest on ----

        [Fact]
        public void RuleAPopupShownAgainWhileOpenIsStackedOnce()
        {
            Boot();
            MessageBroker.Default.Publish(new ShowMessagePopupEvent("One"));
            MessageBroker.Default.Publish(new ShowMessagePopupEvent("Two"));
            var message = Popup("Message Popup");
            // A second message replaces the first's text. One close hides it and turns the cover
            // off, so it was not stacked as a second layer.
            Assert.Equal("Two", Text(message, "textContent"));
            message.BtnClose.onClick.Invoke();
            Assert.False(message.gameObject.activeSelf);
            Assert.False(Cover.enabled);
        }

        [Fact]
        public void RuleALaterRequestNeverRunsAnEarlierRequestsActions()
        {
            Boot();
            int earlier = 0;
            MessageBroker.Default.Publish(new ShowConfirmPopupEvent("Buy?", () => earlier++, () => earlier++));
            Popup("Confirm Popup").BtnClose.onClick.Invoke();
            // The later requests have null actions. Pressing either button on them must not fall
            // back to running the first request's actions, so the counter stays at the one run
            // from its own close.
            MessageBroker.Default.Publish(new ShowConfirmPopupEvent("Sell?", null));
            Run(3.1f);
            Popup("Confirm Popup").BtnConfirm.onClick.Invoke();
            MessageBroker.Default.Publish(new ShowConfirmPopupEvent("Sell?", null));
            Popup("Confirm Popup").BtnClose.onClick.Invoke();
            Assert.Equal(1, earlier);
        }

        [Fact]
        public void RuleThePooledRewardPopupShowsOnlyTheLatestItems()
        {
            Boot();
            var inventory = Singleton<InventoryManager>.Instance;
            inventory.AddResources(new List<Item> { Asset(AssetId.GOLD_ID, 1), Asset(AssetId.GEM_ID, 2), Asset(AssetId.CHIP_ID, 3) }, true);
            Run(0.05f);
            var popup = Popup<ShowRewardPopup>("Reward Popup");
            popup.BtnClose.onClick.Invoke();
            inventory.AddResources(new List<Item> { Asset(AssetId.STAMINA_ID, 4) }, true);
            Run(0.05f);
            Assert.Equal(new[] { "Stamina 4" }, Icons(popup));
            // Three item views remain in the pooled popup, counting inactive ones, but only the
            // latest single item is shown.
            Assert.Equal(3, popup.GetComponentsInChildren<ItemVisualUi>(true).Length);
        }
    }
}
