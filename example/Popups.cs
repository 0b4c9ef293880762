/*
 * Registers the popup prefabs and builds the PopupManager, the screen cover and the leaderboard
 * screen. One table, popups, drives both sides of the popups. RegisterPopupPrefabs registers each
 * builder at "Prefabs/Popups/" plus its path, and BuildPopups writes the same path into the named
 * PopupManager field. So an entry added to the table is both registered and handed to the manager.
 * Popup gives each popup two buttons before Fill, and the leaderboard builder keeps its LBPanelUi
 * in LeaderboardPanel.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.UI.Common.Popups;
using LeaderBoardSystem.Ui;
using Publish.Common;
using Publish.Common.Popups;
using UI.Common.Popups;
using UIControlder;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Example
{
    // Popups, the screen cover and the leaderboard screen.
    public static partial class Host
    {
        // PopupManager's path field, the prefab under "Prefabs/Popups/", and its builder.
        static readonly (string field, string path, Func<string, GameObject> build)[] popups =
        {
            ("messagePopupPath", "Message Popup", name => Popup<BasePopup>(name)),
            ("confirmPopupPath", "Confirm Popup", name => Popup<BasePopup>(name)),
            ("rewardPopupPath", "Reward Popup", RewardPopup),
            ("rankRewardPopup", "Rank Reward Popup", RewardPopup),
            ("tfFirstPopupPath", "TF First Popup", name => Popup<TFFirstPopup>(name)),
        };

        // The leaderboard screen of the loaded "Main".
        public static LBPanelUi LeaderboardPanel { get; private set; }

        static partial void RegisterPopupPrefabs()
        {
            foreach (var (_, path, build) in popups)
            {
                // Each foreach iteration has its own path and build, so each factory builds its
                // own entry; "Reward Popup" is registered at "Prefabs/Popups/Reward Popup" and
                // calls RewardPopup("Reward Popup").
                Engine.RegisterPrefab("Prefabs/Popups/" + path, () => build(path));
            }
        }

        static partial void AddToGameInitialization(GameObject root)
        {
            // The cover is a canvas under the given root.
            var cover = Add<ScreenCover>(Canvas("ScreenCover", root.transform));
            Engine.Fill(cover);
            // The three parts are read by field name after Fill and hidden, so the cover starts
            // with nothing shown.
            foreach (var part in new[] { "loadingCover", "processCover", "toastMessage" })
            {
                Get<Component>(cover, part).gameObject.SetActive(false);
            }
        }

        static partial void BuildPopups()
        {
            var main = Add<GameMainCanvas>(Canvas("GameMainCanvas")).transform;
            var manager = Add<PopupManager>(Child("PopupManager", main, false));
            foreach (var popup in popups)
            {
                // The manager gets only the name after "Prefabs/Popups/", for example "Message
                // Popup".
                Set(manager, popup.field, popup.path);
            }
        }

        // The leaderboard screen under the menus' leaderboard canvas: LBPanelUi with its hidden
        // LBRewardPanel, the row templates and the two buttons.
        public static LBPanelUi BuildLeaderboardPanel(Transform parent)
        {
            var panel = Child("LBPanel", parent);
            var templates = Child("Templates", panel.transform);
            // Row templates live under this hidden object, so they are never shown themselves.
            templates.SetActive(false);
            var leaderboard = LeaderboardPanel = Add<LBPanelUi>(panel);
            var list = Add<UpdateScrollSize>(Child("List", panel.transform));
            Set(leaderboard, "listContainer", list.transform);
            Set(leaderboard, "updateScrollSize", list);
            // The prefab field gets the template's GameObject, while useRankUi gets a second,
            // visible row directly under the panel.
            Set(leaderboard, "playerRankRowPrefab", RankRow("Rank Row", templates.transform).gameObject);
            Set(leaderboard, "useRankUi", RankRow("Own Rank", panel.transform));

            var rewards = Add<LBRewardPanel>(Child("LBRewardPanel", panel.transform));
            // The reward panel starts hidden; the Reward Button and its own Close call act on it.
            rewards.gameObject.SetActive(false);
            var rows = Add<UpdateScrollSize>(Child("Rows", rewards.transform));
            Set(rewards, "container", rows.transform);
            Set(rewards, "updateScrollSize", rows);
            // The reward row template also sits under the hidden Templates object.
            Set(rewards, "rowPrefab", RewardRow(templates.transform));
            AddButton("Close Button", rewards.transform, rewards.Close);
            // The reward panel is filled before the leaderboard takes its transform, and the
            // leaderboard is filled last of all.
            Engine.Fill(rewards);
            Set(leaderboard, "panelRewardList", rewards.transform);
            AddButton("Reward Button", panel.transform, leaderboard.ShowRewardPanel);
            Engine.Fill(leaderboard);
            return leaderboard;
        }

        // A labelled button; click is the method its saved OnClick calls, if any.
        static Button AddButton(string name, Transform parent, UnityAction click = null)
        {
            var button = Add<Button>(Child(name, parent));
            Add<Text>(Child("Label", button.transform));
            // With no click the button gets no listener; the two buttons Popup makes are built
            // this way.
            if (click != null) button.onClick.AddListener(click);
            return button;
        }

        static GameObject Popup<T>(string name, Action<T> setup = null) where T : BasePopup
        {
            var root = new GameObject(name, typeof(RectTransform));
            var popup = Add<T>(root);
            // Each popup gets a "Close Button" in btnClose and a "Cancel Button" in btnConfirm.
            Set(popup, "btnClose", AddButton("Close Button", root.transform));
            Set(popup, "btnConfirm", AddButton("Cancel Button", root.transform));
            // setup runs after the two buttons are set and before Fill, so its fields are in place
            // when Fill runs.
            setup?.Invoke(popup);
            Engine.Fill(popup);
            return root;
        }

        /// <summary>
        /// Each reward popup makes its own root item visual and uses it as rewardUiPrefab.
        /// </summary>
        static GameObject RewardPopup(string name) =>
            Popup<ShowRewardPopup>(name, popup => Set(popup, "rewardUiPrefab", ItemVisual("Reward Item", null).gameObject));

        static ItemVisualUi ItemVisual(string name, Transform parent) => Filled<ItemVisualUi>(Child(name, parent));

        static LBPlayerRankUi RankRow(string name, Transform parent)
        {
            var row = Add<LBPlayerRankUi>(Child(name, parent));
            // A rank row gets three sprites named "Rank Icon 1" to "Rank Icon 3" before Fill.
            Set(row, "rankIconSprites", Sprites("Rank Icon"));
            Engine.Fill(row);
            return row;
        }

        static GameObject RewardRow(Transform parent)
        {
            var row = Add<LBRewardRowUi>(Child("Reward Row", parent));
            // Each reward row shows two item visuals as its children.
            Set(row, "rewardVisualList", new List<ItemVisualUi>
            {
                ItemVisual("Item 1", row.transform), ItemVisual("Item 2", row.transform),
            });
            // ToArray is needed because rankSprites takes an array, while Sprites returns a list.
            Set(row, "rankSprites", Sprites("Medal").ToArray());
            Engine.Fill(row);
            return row.gameObject;
        }

        /// <summary>
        /// Returns three new sprites named with the suffixes 1 to 3, for example "Medal 1" to
        /// "Medal 3".
        /// </summary>
        static List<Sprite> Sprites(string name) => new List<Sprite>
        {
            new Sprite { name = name + " 1" }, new Sprite { name = name + " 2" }, new Sprite { name = name + " 3" },
        };
    }
}
