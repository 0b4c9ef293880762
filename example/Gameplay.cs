/*
 * Builds the "Gameplay" scene in code and registers factories for its pooled templates under
 * "Prefabs/Gameplay/" paths. The registration step adds coins, pickups and platforms, then hands
 * off to the foe and hero parts. BuildGameplayScene sets the layer rules, then fills one "Gameplay
 * Managers" object whose ComponentCacher carries the camera follow, canvases, HUD and managers
 * that later steps read. The HUD's BloodScreen and the cacher's CamFollow feed BuildHero, so the
 * hero is built last. Pool loads a template by the same path prefix the registrations use, and a
 * pool's name must match a registered suffix.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Pooling;
using Gameplay;
using Gameplay.Character;
using Gameplay.Combat;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Example
{
    // The "Gameplay" scene: camera, overlay canvases and HUD, managers, grounds, pools and the chosen hero.
    public static partial class Host
    {
        /// <summary>
        /// These numbers serve both as GameObject.layer values and as bit positions in masks. For
        /// example, ground plus high ground is 1 &lt;&lt; 8 | 1 &lt;&lt; 9 = 256 + 512 = 768.
        /// </summary>
        public const int GroundLayer = 8, HighGroundLayer = 9, PlatformSensorLayer = 10, HeroLayer = 11, HeroWeaponLayer = 12,
            FoeLayer = 13, FoeWeaponLayer = 14;

        // The generator's pickups, in the order of the sub-stage's rates.
        static readonly EGameplayItem[] pickups =
        {
            EGameplayItem.MAGNET, EGameplayItem.PLUSHEALTH, EGameplayItem.STAMINA, EGameplayItem.DUALGOLD, EGameplayItem.PACKGOLD,
            EGameplayItem.HEADSTONE, EGameplayItem.DOGBONE, EGameplayItem.HOTDOG, EGameplayItem.FIRETAIL, EGameplayItem.ICESTONE
        };

        // The skills and foes parts add theirs from their own files.
        static partial void AddHeroSkills(GameObject hero, int heroId);
        /// <summary>
        /// Partial methods with no body anywhere are legal, and their calls then do nothing; the
        /// foe part's AddFoes and RegisterFoePrefabs fill in two of them.
        /// </summary>
        static partial void AddFoes(StuffGenerator generator);
        static partial void RegisterFoePrefabs();
        static partial void RegisterHeroPrefabs();

        // Pooled templates: inactive assets that only their copies bring to life.
        static partial void RegisterGameplayPrefabs()
        {
            // Coin Fx turns itself off 0.5 s after each showing, so a pooled copy returns to its
            // pool on its own.
            Engine.RegisterPrefab("Prefabs/Gameplay/Coin Fx", () => HideAfter(Template("Coin Fx"), 0.5f));
            Engine.RegisterPrefab("Prefabs/Gameplay/GOLD", () => Pickup(EGameplayItem.GOLD));
            // A foreach variable is fresh on each pass, so each lambda builds its own kind. The
            // path suffix is kind.ToString(), which the generator's item pools rely on.
            foreach (var kind in pickups) Engine.RegisterPrefab("Prefabs/Gameplay/" + kind, () => Pickup(kind));
            for (int i = 1; i <= 3; i++)
            {
                // A for loop's i is shared by all passes and ends at 4. Without this copy, every
                // lambda would build Platform 4.
                int level = i;
                Engine.RegisterPrefab("Prefabs/Gameplay/Platform " + level, () => Platform(level));
            }
            RegisterFoePrefabs();
            RegisterHeroPrefabs();
        }

        static partial void BuildGameplayScene()
        {
            // The project's layer matrix: weapons touch only the other side's bodies.
            Physics2D.IgnoreLayerCollision(HeroWeaponLayer, HeroLayer);
            // Foe weapons skip foe bodies, and the two weapon layers skip each other, so blades
            // and shots never collide among themselves.
            Physics2D.IgnoreLayerCollision(FoeWeaponLayer, FoeLayer);
            Physics2D.IgnoreLayerCollision(HeroWeaponLayer, FoeWeaponLayer);
            var camera = new GameObject("Main Camera");
            // The camera sits 4 units right of the hero's start and 10 units back, so the z 0
            // sprites fall in view.
            camera.transform.position = new Vector3(4, 0, -10);
            Add<Camera>(camera);
            var managers = new GameObject("Gameplay Managers");
            var cacher = Add<ComponentCacher>(managers);
            // The hero's hit events later bind to cacher.CamFollow, so it has to be set before
            // BuildHero runs.
            cacher.CamFollow = Add<CamFollow>(camera);
            BuildOverlay(cacher);
            var blood = BuildHud(cacher);
            BuildSwitchingEffect();
            // There are two backgrounds that leapfrog. Each is anchored to the other through 1 -
            // i, so 0 points to 1 and 1 points to 0, with x 0 and 20 matching their 20-unit
            // offset.
            var backs = Many(2, i => Add<BackMovement>(new GameObject("Background " + i)));
            for (int i = 0; i < backs.Count; i++)
            {
                backs[i].transform.position = new Vector3(20 * i, 0, 10);
                Set(backs[i], "transAnchore", backs[1 - i].transform);
                Set(backs[i], "offsetX", 20f);
                Set(backs[i], "outScreenX", 20f);
                Set(backs[i], "normalSpeed", 1f);
            }

            cacher.GameStateManager = Add<GameStateManager>(managers);
            cacher.StageManager = Add<StageManager>(managers);
            cacher.JavelinTrigger = Filled<JavelinTrigger>(managers);
            // The javelin warning starts hidden once Fill has given the trigger its parts.
            Get<GameObject>(cacher.JavelinTrigger, "warning").SetActive(false);
            cacher.TextMeshManager = Add<TextMeshManager>(managers);
            // Point, gold and stamina texts each get three hidden Text objects to show in turn.
            foreach (var list in new[] { cacher.TextMeshManager.listPointText, cacher.TextMeshManager.listGoldText, cacher.TextMeshManager.listStaminaText })
                list.AddRange(Many(3, i => Add<Text>(Hidden("Text Mesh", managers.transform))));
            cacher.DurationSkillManager = Add<DurationSkillManager>(managers);
            cacher.DurationSkillManager.listIconDuration = Many(4, i => new IconDurationShow
            {
                skillIcon = Add<Image>(Hidden("Duration Icon " + i, managers.transform)),
                durationCover = Add<Image>(Child("Duration Cover " + i, managers.transform)),
            });

            var gold = Add<GoldGenerator>(managers);
            gold.goldItem = Pool("GOLD", 30);
            // There are two gameplay coin patterns, a flat row of five and a five-coin arc rising
            // 0.4 per step. Switching stages drops a flat row of ten.
            gold.listGameplayGoldData = new List<GroupOfGold> { Coins(5, 0), Coins(5, 0.4f) };
            gold.listSwitchingStateGoldData = new List<GroupOfGold> { Coins(10, 0) };
            var platforms = Add<HighGroundManager>(managers);
            platforms.highGround1 = Resources.Load<GameObject>("Prefabs/Gameplay/Platform 1");
            platforms.highGround2 = Resources.Load<GameObject>("Prefabs/Gameplay/Platform 2");
            platforms.highGround3 = Resources.Load<GameObject>("Prefabs/Gameplay/Platform 3");
            platforms.poolHighGround1 = new List<Transform>();
            platforms.poolHighGround2 = new List<Transform>();
            platforms.poolHighGround3 = new List<Transform>();
            var generator = cacher.StuffGenerater = Add<StuffGenerator>(managers);
            Set(generator, "goldGenerator", gold);
            Set(generator, "highGroundManager", platforms);
            // The pickup pools follow the order of pickups, which is the sub-stage's rate order,
            // with two copies of each kind.
            Set(generator, "listItem", pickups.Select(kind => Pool(kind.ToString(), 2)).ToList());
            Set(generator, "listEnemy", new List<ObjectPoolItem> { Pool("Enemy 0", 3) });
            Set(generator, "swordTrap", Pool("Sword Trap", 3));
            Set(generator, "listBoss", new List<GameObject> { Resources.Load<GameObject>("Prefabs/Gameplay/Boss 0") });
            // This has to come after listEnemy and listBoss are set, because AddFoes appends Enemy
            // 1 and Boss 1 to those same lists rather than replacing them.
            AddFoes(generator);
            Engine.Fill(generator);
            // The portal is only shown when a stage switches, so it starts off after Fill creates
            // it.
            Get<Transform>(generator, "portal").gameObject.SetActive(false);

            var grounds = Many(4, i => new GameObject("Ground " + i) { layer = GroundLayer });
            for (int i = 0; i < grounds.Count; i++)
            {
                // These are four 19-unit tiles at x 0, 19, 38 and 57. Each box is 1 high and
                // centred half a unit down, so its top is exactly at Ground.groundHeight.
                grounds[i].transform.position = new Vector3(i * 19, Ground.groundHeight - 0.5f, 0);
                Add<BoxCollider2D>(grounds[i]).size = new Vector2(19, 1);
                var ground = Add<Ground>(grounds[i]);
                Set(ground, "offsetX", 19f);
                // Each ground anchors to the one before it in a cycle. For i = 0, (0 + 3) % 4 = 3,
                // so ground 0 follows ground 3 when it wraps.
                ground.anchore = grounds[(i + grounds.Count - 1) % grounds.Count].transform;
            }
            BuildHero(cacher, blood);
        }

        // "Canvas Controller": the control buttons (slot 0 is the attack), the pause button and the three overlays.
        static void BuildOverlay(ComponentCacher cacher)
        {
            var root = Canvas("Canvas Controller");
            Add<GraphicRaycaster>(root);
            Add<Animator>(root);
            var controller = cacher.CanvasController = Filled<CanvasController>(root);
            Add<EventTrigger>(Child("Button Jump", root.transform));
            for (int i = 0; i < 4; i++)
            {
                // Slot 0 is "Button Attack" and slots 1 to 3 are "Button Skill 1" to "Button Skill
                // 3".
                var button = Child(i == 0 ? "Button Attack" : "Button Skill " + i, root.transform);
                cacher.ListImgSkill.Add(Add<Image>(button));
                Add<EventTrigger>(button);
                cacher.ListImgLockSkill.Add(Add<Image>(Child("Image Lock", button.transform)));
                // Indexing by i assumes the cacher's slot lists start empty, so the item just
                // added lands at index i.
                cacher.ListImgLockSkill[i].enabled = false;
                cacher.ListImgCDSkill.Add(Add<Image>(Child("Cooldown", button.transform)));
                // A fill of 0 means no cooldown shows at start.
                cacher.ListImgCDSkill[i].fillAmount = 0;
                cacher.ListTxtCDSkill.Add(Add<Text>(Child("Text Cooldown", button.transform)));
            }

            var saveMe = Overlay<CanvasSaveMe>(controller, EGameplayCanvas.SAVEME);
            // The gold button passes false and the video image passes true to the same UseSaveMe.
            Click(Child("Button Gold", saveMe.transform), () => saveMe.UseSaveMe(false));
            Click(Get<Image>(saveMe, "imgVideoSaveMe").gameObject, () => saveMe.UseSaveMe(true));
            Click(Child("Button Give Up", saveMe.transform), saveMe.EndRun);

            var lose = Overlay<CanvasLose>(controller, EGameplayCanvas.LOSE);
            // Three score-bonus rows, each a slot with its source text and bonus text.
            lose.listSourceScoreBonusUI = Many(3, i => new CanvasLose.SSourceScoreBonusUI
            {
                slot = Child("Score Bonus " + i, lose.transform),
                textSource = Add<Text>(Child("Source " + i, lose.transform)),
                scoreBonus = Add<Text>(Child("Bonus " + i, lose.transform)),
            });
            lose.iconHighScore.SetActive(false);
            Click(lose.btnVideoReward, lose.VideoReward);
            Click(Child("Button Finish", lose.transform), lose.FinishGame);

            var pause = Overlay<CanvasPause>(controller, EGameplayCanvas.PAUSE);
            Add<Text>(Child("Current Distance", Child("Panel", pause.transform).transform));
            Click(Child("Button Resume", pause.transform), pause.Resume);
            Click(Child("Button Home", pause.transform), pause.Home);
            Click(Child("Button Pause", root.transform), pause.Pause);
            // Every overlay registered by Overlay starts hidden, and CanvasController shows them
            // by their id.
            foreach (var canvas in controller.listCanvas) canvas.gameObject.SetActive(false);
        }

        static T Overlay<T>(CanvasController controller, EGameplayCanvas id) where T : GameplayCanvas
        {
            // The child is named after the canvas type, for example "CanvasPause".
            var canvas = Add<T>(Child(typeof(T).Name, controller.transform));
            Add<Animator>(canvas.gameObject);
            canvas.thisCanvas = id;
            Engine.Fill(canvas);
            controller.listCanvas.Add(canvas);
            return canvas;
        }

        // "Canvas Non GR": score, progress bar, health bar, avatar, blood splash and multi-kill bonus.
        static BloodScreen BuildHud(ComponentCacher cacher)
        {
            var hud = Canvas("Canvas Non GR");
            Add<Text>(Child("Text Point Archieved", Child("Image Point Icon", hud.transform).transform));
            var road = Child("Mini Road", hud.transform);
            ((RectTransform)road.transform).sizeDelta = new Vector2(500, 20);
            cacher.VirtualRoad = Add<MiniVirtualRoad>(road);
            cacher.VirtualRoad.rectTransform = (RectTransform)Child("Marker", road.transform).transform;
            var bar = cacher.PlayerHealthBar = Add<PlayerHealthBar>(Child("Health Bar", hud.transform));
            // Six hidden slots and six hidden icons give a health bar of up to six units.
            bar.listSlotHealthUnit = Many(6, i => Hidden("Slot " + i, bar.transform));
            bar.listIconHealthUnit = Many(6, i => Hidden("Icon " + i, bar.transform));
            bar.rectArrow = (RectTransform)Child("Arrow", bar.transform).transform;
            cacher.PlayerAvatar = Add<Image>(Child("Avatar", hud.transform));
            var multiKill = Add<MultiKillCounter>(Child("Multi Kill", hud.transform));
            multiKill.delayCount = 1;
            multiKill.multiKillBonus = Hidden("Bonus", multiKill.transform);
            multiKill.textBonus = Add<Text>(Child("Text Bonus", multiKill.transform));
            multiKill.listMultiKillImage = new List<MultiKillCounter.SMultiKill>();
            // Five kill screens named "Kill 2" to "Kill 6", one per kill count from two upward.
            multiKill.listMultiKillScreen = Many(5, i => Add<MultiKillScreen>(Add<Image>(Child("Kill " + (i + 2), multiKill.transform)).gameObject));
            var blood = Child("Blood Screen", hud.transform);
            Add<Image>(blood);
            // This is returned so BuildHero can hook the splash into the hero's hit events.
            return Add<BloodScreen>(blood);
        }

        static void BuildSwitchingEffect()
        {
            // Passing typeof(Camera) to the constructor adds the Camera at creation.
            var effect = Add<SwitchingStageEffect>(new GameObject("Switching Stage Camera", typeof(Camera)));
            effect.back1Trans = Add<SpriteRenderer>(Hidden("Back 1", effect.transform, false)).transform;
            effect.back2Trans = Add<SpriteRenderer>(Hidden("Back 2", effect.transform, false)).transform;
            effect.camUI = Add<Camera>(new GameObject("UI Camera"));
            effect.listLight = Many(2, i => Hidden("Portal Light " + i, effect.transform, false));
        }

        // The hero chosen in the menu: the base hero's parts in the order their wake-up needs, then its skills.
        static void BuildHero(ComponentCacher cacher, BloodScreen blood)
        {
            // The hero id chosen in the menu picks both the object name and the skills added
            // below.
            int heroId = ScriptableObjectData.GameplayConstructor.HeroID;
            var hero = new GameObject("Hero " + heroId) { layer = HeroLayer };
            var model = Add<Animator>(Child("Model", hero.transform, false));
            Add<Rigidbody2D>(hero);
            var box = Add<BoxCollider2D>(hero);
            // The solid box is 0.5 by 1 with its offset raised by 0.5, so it spans from the feet
            // at y 0 up to y 1.
            box.size = new Vector2(0.5f, 1);
            box.offset = new Vector2(0, 0.5f);
            // The soft body is the wider 1.4 by 1.2 trigger, also raised so its bottom meets the
            // feet.
            var soft = Trigger(Child("Soft Body", hero.transform, false), new Vector2(1.4f, 1.2f), new Vector2(0, 0.6f), HeroLayer);
            AddBody<Body>(hero, hero.transform, soft);
            var components = Add<PlayerComponents>(hero);
            Set(components, "playerAnimator", model);
            var health = Add<PlayerHealth>(hero);
            // Every hit both shakes the camera and splashes blood on the HUD.
            health.uePlayerHit = new[] { Event(cacher.CamFollow.ShakeOnHit), Event(blood.MakeSplash) };
            var movement = Add<PlayerMovement>(hero);
            movement.jumpForce = new Vector2(0, 500);
            movement.jumpForce2 = new Vector2(0, 450);
            // Surfaces are ground plus high ground, 768. Ground alone is 256, and the platform
            // sensors get their own layer bit 1024.
            Set(movement, "whatAreSurface", (LayerMask)(1 << GroundLayer | 1 << HighGroundLayer));
            Set(movement, "whatIsHighGround", (LayerMask)(1 << PlatformSensorLayer));
            Set(movement, "whatIsGround", (LayerMask)(1 << GroundLayer));
            Engine.Fill(movement);
            // The upper ray point sits 1.2 above the pivot, just over the 1-high box, once Fill
            // has created it.
            Get<Transform>(movement, "upperRayPoint").localPosition = new Vector3(0, 1.2f, 0);
            Add<PlayerInput>(hero);
            Add<PlayerScoreManager>(hero);
            Filled<PlayerGoldManager>(hero);
            var controller = Filled<StickmanController>(hero);
            controller.rebornEffect.SetActive(false);
            // The reborn blast is a trigger that stays off until a rebirth turns it on.
            controller.exploseRebornEffect.isTrigger = true;
            controller.exploseRebornEffect.enabled = false;
            Add<ParticleSystem>(controller.exploseRebornEffect.gameObject);
            // The base attack is looked up, not added, so it must already be on the hero by this
            // point.
            var attack = hero.GetComponent<PlayerBaseAttack>();
            Set(attack, "skillNumber", 0);
            Set(attack, "playerComponents", components);
            Set(attack, "impacter", Impacter(hero.transform, 1));
            Engine.Fill(attack);
            Set(components, "playerBaseAttack", attack);
            // Skills come after the base attack, since they may build on the parts set up above.
            AddHeroSkills(hero, heroId);
            // Feet on the ground's top face.
            hero.transform.position = new Vector3(0, Ground.groundHeight, 0);
        }

        // A blade's reach: a trigger that hurts what it touches and puts itself away a moment later.
        static GameObject Impacter(Transform parent, int damage)
        {
            var go = Hidden("Impacter", parent, false);
            // The blade reaches 1 unit ahead and 0.5 up, and its 2 by 1.5 box covers the space in
            // front of the hero.
            go.transform.localPosition = new Vector3(1, 0.5f, 0);
            Trigger(go, new Vector2(2, 1.5f), Vector2.zero, HeroWeaponLayer);
            Set(Add<SkillImpacter>(go), "damage", damage);
            // It hides 0.1 s after each showing, so an attack only hurts during that window.
            return HideAfter(go, 0.1f);
        }

        // Each time the object is shown it turns itself off again after a delay.
        static GameObject HideAfter(GameObject go, float delay)
        {
            var timer = ActivityEvents(go);
            // Each enable starts the timer again, so a template's copies hide on their own every
            // time they are shown.
            Set(timer, "onEnableEvent", new[] { Event(() => timer.InvokeDelayedEvent(delay)) });
            Set(timer, "delayedEvent", new[] { Event(() => go.SetActive(false)) });
            return go;
        }

        // An OnActivitiveChange with its four event lists empty; the caller fills those it needs.
        static OnActivitiveChange ActivityEvents(GameObject go) => Add<OnActivitiveChange>(go);

        static BoxCollider2D Trigger(GameObject go, Vector2 size, Vector2 offset, int layer)
        {
            // The layer is set on the object that carries the box, which is what the layer rules
            // test.
            go.layer = layer;
            var box = Add<BoxCollider2D>(go);
            box.isTrigger = true;
            box.size = size;
            box.offset = offset;
            return box;
        }

        // A Body or TrapBody with the parts it reads: its pivot, its soft body and the centre (the soft body's, unless given).
        static T AddBody<T>(GameObject go, Transform pivot, BoxCollider2D soft, Transform center = null) where T : Component
        {
            var body = Add<T>(go);
            Set(body, "bodyPivot", pivot);
            // Without a given centre, the body's centre is the soft body's own transform.
            Set(body, "bodyCenter", center ?? soft.transform);
            Set(body, "softBody", soft);
            return body;
        }

        static Transform At(string name, Transform parent, float x, float y)
        {
            var point = Child(name, parent, false).transform;
            point.localPosition = new Vector3(x, y, 0);
            return point;
        }

        static GameObject Hidden(string name, Transform parent, bool ui = true)
        {
            var go = Child(name, parent, ui);
            go.SetActive(false);
            return go;
        }

        static GameObject Template(string name)
        {
            // Templates start inactive so nothing in them wakes until a copy is turned on.
            var go = new GameObject(name);
            go.SetActive(false);
            return go;
        }

        static ObjectPoolItem Pool(string name, int amount) =>
            new ObjectPoolItem { objectToPool = Resources.Load<GameObject>("Prefabs/Gameplay/" + name), amountToPool = amount };

        static GroupOfGold Coins(int count, float rise)
        {
            var group = ScriptableObject.CreateInstance<GroupOfGold>();
            // The height rises to the middle, then falls. With count 5 and rise 0.4, count / 2 is
            // 2, giving heights 0, 0.4, 0.8, 0.4 and 0 at x 0 to 4; a rise of 0 gives a flat row.
            group.ListGoldPosition = Many(count, i => new Vector3(i, rise * (i < count / 2 ? i : count - 1 - i), 0));
            return group;
        }

        // A coin or another pickup: a trigger that counts as its kind when the hero touches it.
        static GameObject Pickup(EGameplayItem kind)
        {
            var go = Template(kind.ToString());
            Add<Rigidbody2D>(go).isKinematic = true;
            var reach = Add<CircleCollider2D>(go);
            reach.isTrigger = true;
            reach.radius = 0.4f;
            var item = Add<GameplayItem>(go);
            item.gameplayItem = kind;
            // DUALGOLD is worth 10, PACKGOLD 50 and every other kind 1.
            item.bonusValue = kind == EGameplayItem.DUALGOLD ? 10 : kind == EGameplayItem.PACKGOLD ? 50 : 1;
            var pickup = Add<GoldItem>(go);
            Set(pickup, "gameplayItem", item);
            Set(pickup, "fxGoldItem", Pool("Coin Fx", 5));
            return go;
        }

        // A platform the hero stands on from above, its top at the template's height; the solid box is off while
        // the hero is below, so a thin sensor that stays on is what the upward dash aims at.
        static GameObject Platform(int level)
        {
            var go = Template("Platform " + level);
            go.layer = HighGroundLayer;
            var box = Add<BoxCollider2D>(go);
            // The width grows with level as 4, 6 and 8. The box is offset down by half its height,
            // so its top is at the pivot.
            box.size = new Vector2(2 + 2 * level, 0.5f);
            box.offset = new Vector2(0, -0.25f);
            Set(Add<HighGround>(go), "box2D", box);
            // The sensor matches the platform's width and is 0.1 thick just under the top, on its
            // own layer.
            Trigger(Child("Sensor", go.transform, false), new Vector2(box.size.x, 0.1f), new Vector2(0, -0.05f), PlatformSensorLayer);
            // Levels stand 2.5, 5 and 7.5 units above the ground.
            go.transform.position = new Vector3(0, Ground.groundHeight + 2.5f * level, 0);
            return go;
        }
    }
}
