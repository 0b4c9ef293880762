/*
 * Builds the spin wheel and Tower Fortune canvases of "Main" and hands both to the menu builder
 * through menuCanvases. It also registers the Tower Fortune reward item prefab. Both canvases
 * start hidden, carry their EMenuCanvas id, and are filled only after their serialized fields are
 * set. The Tower Fortune canvas loads its reward row through the path registered at the top, so it
 * relies on that registration having been made first.
 */
using System.Collections.Generic;
using Publish.Common.Popups;
using SpinWheel.UI;
using TowerFortune.Ui;
using UI;
using UIControlder;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Example
{
    // The spin wheel and Tower Fortune canvases of "Main", with the references their code reads.
    public static partial class Host
    {
        /// <summary>
        /// The same path is used for registering the prefab and for loading it into rewardUiPrefab.
        /// </summary>
        const string TFRewardItem = "Prefabs/TowerFortune/Reward Item";

        static partial void RegisterMiniGamePrefabs()
        {
            // With a null parent the item visual is its own root object.
            Engine.RegisterPrefab(TFRewardItem, () => ItemVisual("Reward Item", null).gameObject);
        }

        static partial void BuildMiniGames(List<Publish.MenuCanvas> menuCanvases)
        {
            // The spin wheel goes in first, then Tower Fortune; both are filled here, because the
            // menu builder fills only its own canvases.
            menuCanvases.Add(BuildSpinWheel());
            menuCanvases.Add(BuildTowerFortune());
        }

        private static SpinWheel.UI.SpinWheel BuildSpinWheel()
        {
            var go = Canvas("Spin Wheel");
            go.SetActive(false);
            var spin = Add<SpinWheel.UI.SpinWheel>(go);
            spin.thisCanvas = EMenuCanvas.SPIN;
            // Both curves share one AnimationCurve instance.
            spin.singleSpinCurve = spin.multiSpinCurve = new AnimationCurve();
            // One slot per reward group of the spin table.
            var wheel = Child("Wheel", go.transform);
            for (int i = 0; i < 8; i++) Filled<SpinSlot>(Child("Slot " + i, wheel.transform));
            Set(spin, "spineRect", wheel.transform);
            // The counter text sits inside "Free Chip Counter" and is the only part of it the spin
            // wheel keeps.
            Set(spin, "txtTimeCounter", Add<Text>(Child("Text", Child("Free Chip Counter", go.transform).transform)));
            Set(spin, "buttonVideoSpin", AddButton("Button Video Spin", go.transform, spin.OnVideoSpinClicked).gameObject);
            var shower = Add<SpinRewardShower>(Child("Reward Shower", go.transform));
            // One reward slot shower is made, and the shower stays hidden until shown.
            Set(shower, "slotShowers", new List<RewardSlotShower> { Filled<RewardSlotShower>(Child("Slot", shower.transform)) });
            shower.gameObject.SetActive(false);
            Set(spin, "rewardShower", shower);
            AddButton("Button Spin", go.transform, () => spin.PressSpin());
            AddButton("Button Back", go.transform, spin.OnBack);
            Engine.Fill(spin);
            return spin;
        }

        private static TFCanvas BuildTowerFortune()
        {
            var go = Canvas("Tower Fortune");
            go.SetActive(false);
            var tf = Add<TFCanvas>(go);
            tf.thisCanvas = EMenuCanvas.TowerFortune;
            var list = Child("Reward List", go.transform);
            Add<UpdateScrollSize>(list);
            Set(tf, "rewardListContainer", list.transform);
            // The loaded prefab comes from the factory registered under TFRewardItem.
            Set(tf, "rewardUiPrefab", Resources.Load<GameObject>(TFRewardItem));
            // Four cards, one per slot position of TFCardUi; each card wires its own Button.
            var cards = new List<TFCardUi>();
            for (int i = 0; i < 4; i++)
            {
                var card = Child("Card " + i, go.transform);
                Add<Button>(card);
                cards.Add(Add<TFCardUi>(card));
                // Each card gets three state sprites before it is filled.
                Set(cards[i], "stateSprites", new[] { new Sprite(), new Sprite(), new Sprite() });
                Engine.Fill(cards[i]);
            }
            Set(tf, "cardList", cards);
            // The lose and win panels are built the way popups are, then kept hidden inside this
            // canvas.
            var lose = Panel<TFLosePanel>("Lose Panel", go.transform);
            AddButton("Button Ad", lose.transform, lose.ShowAds);
            Set(tf, "losePanel", lose);
            Set(tf, "winPanel", Panel<TFWinPanel>("Win Panel", go.transform));
            AddButton("Button Claim", go.transform, tf.OpenConfirmClaimRewardPopup);
            Engine.Fill(tf);
            return tf;
        }

        // A popup made as the popups are, kept hidden inside its canvas.
        private static T Panel<T>(string name, Transform parent) where T : BasePopup
        {
            // Popup creates the object as a root; it is reparented only afterwards and then
            // hidden.
            var go = Popup<T>(name);
            go.transform.SetParent(parent);
            go.SetActive(false);
            return go.GetComponent<T>();
        }
    }
}
