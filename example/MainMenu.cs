/*
 * Builds the menus of the "Main" scene in code. RegisterMenuPrefabs registers the hero prefab
 * factories under numbered resource paths. BuildMenus then creates the event system, the quit
 * canvas and the menu canvases, wires their buttons, and finishes with the daily login, reward
 * notification and sale-off canvases. Every menu canvas goes through Menu, which appends it to the
 * CanvasController's listCanvas. BuildMenus fills that list before it appends the caller's
 * menuCanvases, so those are not filled here. Many, Row, Click, Bind and Event are the small
 * builders for lists, list rows and the calls that buttons, toggles and the controller make.
 */
using System;
using System.Collections.Generic;
using Publish;
using Spine.Unity;
using TowerFortune.Ui;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Example
{
    // The "Main" scene's menus: the canvases with their rows and lists, and the calls the saved scene wires.
    public static partial class Host
    {
        static partial void RegisterMenuPrefabs()
        {
            // One loop makes both prefab families because the menu heroes are numbered 0 to 8 and
            // the shop previews 1 to 9. For id 0 the paths are "Hero 0 Menu" and "Preview Hero 1",
            // and for id 8 they are "Hero 8 Menu" and "Preview Hero 9".
            for (int id = 0; id < 9; id++)
            {
                Engine.RegisterPrefab($"Prefabs/Hero In Menu/Hero {id} Menu", () => new GameObject("Hero Menu", typeof(Animator)));
                Engine.RegisterPrefab($"Prefabs/Hero In Shop/Preview Hero {id + 1}",
                    () => new GameObject("Preview Hero", typeof(RectTransform), typeof(SkeletonGraphic), typeof(CharacterActionPreview)));
            }
        }

        static partial void BuildMenus(List<MenuCanvas> menuCanvases)
        {
            new GameObject("EventSystem", typeof(EventSystem), typeof(GameEventSystem));
            new GameObject("Notification Manager").AddComponent<NotificationManager>();
            Filled<RateAsker>(new GameObject("Rate Asker"));
            // The quit canvas is separate from the menu canvas, and its popup child is created and
            // then hidden right away.
            var quit = Add<GiftBox>(Canvas("Canvas Quit Game"));
            quit.popupQuitGame = Child("Popup Quit Game", quit.transform);
            quit.popupQuitGame.SetActive(false);

            var root = Canvas("Canvas Menu");
            // The controller collects every canvas made through Menu in listCanvas, in the order
            // Menu is called below.
            var controller = Add<CanvasController>(root);
            Add<SFXSoundPlayer>(root);
            // Menu canvases start hidden, but the pet and quest canvases, whose Start loads the pet data a
            // run's bonuses read and draws the main menu's quest badge.
            var asset = Menu<CanvasAsset>(controller, EMenuCanvas.NONE);
            // One shower per currency on the asset bar, with each child named after its enum
            // value; Fill runs on each shower before Set writes its assetId.
            foreach (var id in new[] { AssetId.GOLD_ID, AssetId.GEM_ID, AssetId.STAMINA_ID, AssetId.CHIP_ID })
                Set(Filled<AssetShower>(Child(id.ToString(), asset.transform)), "assetId", id);
            var mainMenu = Menu<CanvasMainMenu>(controller, EMenuCanvas.MAINMENU);
            var towerFortune = Child("Button Tower Fortune", mainMenu.transform);
            // Add puts TFButtonOpenFirstPopup on the same object that Click then gives an Image
            // and a Button, so the click calls that component's own OnClicked.
            Click(towerFortune, Add<TFButtonOpenFirstPopup>(towerFortune).OnClicked);
            var powerUp = Menu<CanvasPowerUp>(controller, EMenuCanvas.POWERUP);
            var hero = Menu<CanvasHero>(controller, EMenuCanvas.CHARACTER);
            var pet = Menu<CanvasPet>(controller, EMenuCanvas.PET, true);
            var petDetail = Menu<CanvasPetDetail>(controller, EMenuCanvas.PETDETAIL);
            var quest = Menu<CanvasQuest>(controller, EMenuCanvas.QUEST, true);
            Menu<CanvasShop>(controller, EMenuCanvas.SHOP);
            var setting = Menu<CanvasSetting>(controller, EMenuCanvas.SETTING);
            // BuildLeaderboardPanel also keeps the panel it returns in LeaderboardPanel.
            BuildLeaderboardPanel(Menu<CanvasLeaderBoard>(controller, EMenuCanvas.LEADERBOARD).transform);

            // The controller's gameplay events are listed in this order: hero index, pet index,
            // then power-up data.
            controller.loadGameplayEvent = new[] { Event(hero.SetMainCharacterIndex), Event(pet.SetMainCharacterIndex), Event(powerUp.SetMainCharacterData) };
            // The power-up canvas starts the game through the controller's LoadGameplay, so the
            // controller and this canvas each hold a call into the other.
            powerUp.startTheGame = Event(controller.LoadGameplay);
            // One slot per EPowerUp value, named after it; powerUp is set before Fill, and the
            // shower on the same object gets the same kind.
            foreach (EPowerUp kind in Enum.GetValues(typeof(EPowerUp)))
            {
                var slot = Add<CanvasPowerUpSlotView>(Child(kind.ToString(), powerUp.transform));
                Set(slot, "powerUp", kind);
                Engine.Fill(slot);
                Set(Filled<PowerUpShower>(slot.gameObject), "powerUp", kind);
                // Get reads buttonBuy and buttonUse only after Fill has run on the slot, and each
                // gets a click into that slot.
                Click(Get<GameObject>(slot, "buttonBuy"), slot.OnBuyClicked);
                Click(Get<GameObject>(slot, "buttonUse"), slot.OnUseClicked);
            }

            hero.canvasQuest = quest;
            // Nine heroes match the nine registered hero prefabs and the nine icons of the scroll
            // view.
            hero.listIconHero = Many(9, i => Child("Hero Icon " + i, hero.transform));
            hero.listVisualCharacterInfo = Many(9, i => Row<VisualCharacterInfo>("Hero Slot " + i, hero.transform));
            // Four skill rows match the four skill levels each character's data starts with; the
            // list is kept in skills for the upgrade clicks below.
            var skills = Many(4, i => Row<VisualSkillInfo>("Skill " + i, hero.transform));
            Set(hero, "listSkillInfo", skills);
            var content = Child("Content", Child("Scroll View", hero.transform).transform);
            // The scroll component sits on "Scroll View", the parent of Content, while
            // contentRectTrans points at Content itself.
            var scroll = Add<ScrollViewIconCharacter>(content.transform.parent.gameObject);
            scroll.canvasHero = hero;
            scroll.contentRectTrans = (RectTransform)content.transform;
            scroll.listIconCharacterButton = Many(9, i => Filled<IconCharacterButton>(Child("Icon " + i, content.transform)));
            // ConvertAll keeps the order of the buttons, so icon i and transform i are the same
            // object.
            scroll.listIconTransform = scroll.listIconCharacterButton.ConvertAll(icon => icon.transform);
            // scrollRectX gives each icon a step of -200: icon 0 is at 0, icon 3 at -600 and icon
            // 8 at -1600.
            scroll.scrollRectX = Many(9, i => -200 * i);

            pet.canvasAsset = asset;
            pet.canvasQuest = quest;
            // Six pet rows match the six pet records BinaryDataManager keeps.
            pet.listVisualPetInfo = Many(6, i => Row<VisualPetInfo>("Pet " + i, pet.transform));
            Set(petDetail, "canvasAsset", asset);
            petDetail.canvasPet = pet;
            petDetail.canvasQuest = quest;
            petDetail.listPetGraphic = Many(6, i => Add<SkeletonGraphic>(Child("Pet Graphic " + i, petDetail.transform)));
            Set(petDetail, "listSpriteMaterial", Many(6, i => new Sprite()));
            petDetail.listCurrentAbilitiesName = Many(3, i => Add<Text>(Child("Current Ability " + i, petDetail.transform)));
            petDetail.listNextAbilitiesName = Many(3, i => Add<Text>(Child("Next Ability " + i, petDetail.transform)));
            // The price text sits in a box that is hidden at the top level.
            petDetail.price = Add<Text>(Child("Price", Child("Price Box", petDetail.transform).transform));

            quest.canvasAsset = asset;
            quest.listVisualMainQuest = Many(8, i => Row<VisualMainQuest>("Quest Slot " + i, quest.transform));

            // Filling happens before AddRange, so only the canvases made through Menu are filled
            // here; the mini game canvases in menuCanvases arrive already filled.
            foreach (var canvas in controller.listCanvas) Engine.Fill(canvas);
            controller.listCanvas.AddRange(menuCanvases);
            // What the code only turns on starts hidden: the daily quest's claim button and the pets' upgrade buttons.
            quest.claimDailyQuestRewardButton.SetActive(false);
            // Each row's buttonUpgrade is a child that Row created, so the upgrade buttons exist
            // before they are hidden.
            pet.listVisualPetInfo.ForEach(row => row.buttonUpgrade.SetActive(false));

            Click(hero.buttonUnlock, hero.UnlockCharacter);
            Click(hero.buttonSelect, hero.SelectMainCharacter);
            Click(hero.buttonTry, hero.TryCharacter);
            // Bind passes i by value, so icon 3 calls SelectSpecificCharacter(3); the same holds
            // for the skill, pet and quest loops.
            for (int i = 0; i < 9; i++) Click(scroll.listIconCharacterButton[i].gameObject, Bind(scroll.SelectSpecificCharacter, i));
            for (int i = 0; i < 4; i++) Click(skills[i].buttonUpgrade, Bind(hero.TryUpgradeSkill, i));
            for (int i = 0; i < 6; i++)
            {
                Click(pet.listVisualPetInfo[i].buttonSummon, Bind(pet.SummonAPet, i));
                Click(pet.listVisualPetInfo[i].buttonSelect, Bind(pet.SelectMainPet, i));
                // A C# for loop shares one i across iterations, so the lambda below needs this
                // copy; without it every upgrade button would use 6, the value i has when the loop
                // ends.
                int id = i;
                // The upgrade button picks the detail pet first, then switches to the PETDETAIL
                // canvas.
                Click(pet.listVisualPetInfo[i].buttonUpgrade, () => { petDetail.SelectDetailPet(id); pet.SwitchToCanvas((int)EMenuCanvas.PETDETAIL); });
            }
            Click(petDetail.buttonSummon, petDetail.SummonSelectedPet);
            Click(petDetail.buttonUpgrade, petDetail.TryUpgradePet);
            for (int i = 0; i < 8; i++) Click(quest.listVisualMainQuest[i].buttonClaim, Bind(quest.ClaimQuestReward, i));
            Click(quest.claimDailyQuestRewardButton, quest.ClaimDailyQuestReward);
            // The video buttons are read from the main menu by field name, after the menu canvas
            // was filled at the loop above.
            Click(Get<GameObject>(mainMenu, "videoGoldButton"), mainMenu.ShowAdsToGetGold);
            Click(Get<GameObject>(mainMenu, "videoStaminaButton"), mainMenu.ShowAdsToGetStamina);
            // Each toggle drops its new value, because the setting methods take no argument.
            setting.toggleMusic.onValueChanged.AddListener(on => setting.ToggleMusic());
            setting.toggleSound.onValueChanged.AddListener(on => setting.ToggleSound());
            setting.toggleVibrate.onValueChanged.AddListener(on => setting.ToggleVibrate());
            setting.toggleLanguage.onValueChanged.AddListener(on => setting.ToggleLanguage());

            var daily = Add<CanvasDailyLoginReward>(Canvas("Canvas Daily Login Reward"));
            Add<Animator>(daily.gameObject);
            // The confirm panel is there when the canvas wakes (it finds its Claim button in it) and is put away on the
            // first frame, as the canvas's clip keys it; a day button shows it.
            var confirm = Child("Confirm Panel", daily.transform);
            AddButton("Claim", confirm.transform, () => daily.GetDailyReward(1));
            var hide = ActivityEvents(confirm);
            // On awake the hide component invokes delayed event 0, which is the only entry of
            // delayedEvent and hides the confirm panel.
            Set(hide, "awakeEvent", new[] { Event(() => hide.InvokeDelayedEvent(0)) });
            Set(hide, "delayedEvent", new[] { Event(() => confirm.SetActive(false)) });
            Set(daily, "confirmPanel", confirm);
            // Seven day buttons, Day 0 to Day 6; each shows the confirm popup with its own index
            // and carries a Reward Icon child.
            Set(daily, "listRewardButton", Many(7, i =>
            {
                var day = Add<Image>(Child("Day " + i, daily.transform));
                Add<Image>(Child("Reward Icon", day.transform));
                Add<Button>(day.gameObject).onClick.AddListener(Bind(daily.ShowPopupConfirm, i));
                return day;
            }));
            Set(daily, "listRewardValue", Many(7, i => Add<Text>(Child("Day Value " + i, daily.transform))));
            // The check icons are made hidden, one per day.
            Set(daily, "listCheckIcon", Many(7, i => Hidden("Check Icon " + i, daily.transform)));
            Set(daily, "canvasAsset", asset);
            Set(daily, "canvasPet", pet);
            // The daily canvas is filled only after all its fields are set; the notification and
            // sale canvases below follow the same order.
            Engine.Fill(daily);

            var notice = Add<CanvasRewardNotification>(Canvas("Canvas Reward Notification"));
            Add<Animator>(notice.gameObject);
            Set(notice, "canvasAsset", asset);
            Set(notice, "canvasPet", pet);
            Engine.Fill(notice);

            var sale = Add<CanvasShopSaleOff>(Canvas("Canvas Sale Off"));
            Add<Animator>(sale.gameObject);
            // The sale items and the off symbols both take their count from the SaleOffType
            // values, so item i and symbol i line up.
            var offers = (SaleOffType[])Enum.GetValues(typeof(SaleOffType));
            sale.ListSaleItem = Many(offers.Length, i =>
            {
                var item = Add<SaleOffItem>(Child(offers[i].ToString(), sale.transform));
                Set(item, "canvasSaleOff", sale);
                Set(item, "saleOffType", offers[i]);
                // ListSaleItem holds the items' GameObjects, not the SaleOffItem components.
                return item.gameObject;
            });
            Set(sale, "listOffSymbol", Many(offers.Length, i => (RectTransform)Child("Off Symbol " + i, sale.transform).transform));
            Engine.Fill(sale);
        }

        /// <summary>
        /// Makes a canvas named after T under the controller, hidden unless active is true, and
        /// tags it with id. Its Animator is stored in anim, and the canvas is appended to
        /// listCanvas.
        /// </summary>
        static T Menu<T>(CanvasController controller, EMenuCanvas id, bool active = false) where T : MenuCanvas
        {
            var canvas = Add<T>(Canvas(typeof(T).Name, controller.transform));
            canvas.gameObject.SetActive(active);
            canvas.thisCanvas = id;
            Set(canvas, "anim", Add<Animator>(canvas.gameObject));
            controller.listCanvas.Add(canvas);
            return canvas;
        }

        // One serialized row of an Inspector list: each GameObject or component field gets its own child.
        static T Row<T>(string name, Transform parent) where T : new()
        {
            // Row needs T to have a parameterless constructor. Only the public fields returned by
            // GetFields are filled; fields of other types keep their defaults.
            var row = new T();
            var go = Child(name, parent);
            foreach (var field in typeof(T).GetFields())
            {
                // A GameObject field gets a bare child named after the field, such as
                // buttonUpgrade. A Component field gets a child with that component type added.
                if (field.FieldType == typeof(GameObject)) field.SetValue(row, Child(field.Name, go.transform));
                else if (typeof(Component).IsAssignableFrom(field.FieldType)) field.SetValue(row, Child(field.Name, go.transform).AddComponent(field.FieldType));
            }
            return row;
        }

        static T Filled<T>(GameObject go) where T : Component
        {
            var component = go.AddComponent<T>();
            Engine.Fill(component);
            return component;
        }

        /// <summary>
        /// A count of 0 gives an empty list; make is called once per index, in order from 0.
        /// </summary>
        static List<T> Many<T>(int count, Func<int, T> make)
        {
            var list = new List<T>();
            for (int i = 0; i < count; i++) list.Add(make(i));
            return list;
        }

        static UnityEvent Event(UnityAction call)
        {
            var unityEvent = new UnityEvent();
            unityEvent.AddListener(call);
            return unityEvent;
        }

        /// <summary>
        /// For example, Bind(quest.ClaimQuestReward, 2) gives an action that calls
        /// ClaimQuestReward(2).
        /// </summary>
        static UnityAction Bind(Action<int> call, int value) => () => call(value);

        // A button: its Image and the call its saved OnClick makes.
        static void Click(GameObject button, UnityAction call)
        {
            // Click adds both the Image and the Button itself, so the object passed in is expected
            // to have neither yet.
            button.AddComponent<Image>();
            button.AddComponent<Button>().onClick.AddListener(call);
        }
    }
}
