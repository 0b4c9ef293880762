using System;
using System.Collections.Generic;
using System.Linq;
using Gameplay;
using Gameplay.Combat;
using Gameplay.Projectile;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Example
{
    // The nine heroes' skills (slots 1..3), the carried power-ups and the selected pet in the "Gameplay" scene.
    public static partial class Host
    {
        /// <summary>
        /// Rows are hero ids 0 to 8 and columns are skill slots 1 to 3; each entry is called with
        /// the hero and its slot number.
        /// </summary>
        static readonly Func<GameObject, int, CharacterSkill>[][] heroSkills =
        {
            new Func<GameObject, int, CharacterSkill>[] { BigBlade, MultiSword, Halo },         // 0 sword summoner
            new Func<GameObject, int, CharacterSkill>[] { LongBlade, WindBlade, Scythe },       // 1 blade thrower
            new Func<GameObject, int, CharacterSkill>[] { Backup, Regen, Rush },                // 2 Captain
            new Func<GameObject, int, CharacterSkill>[] { Sonic, Crescendo, Aria },             // 3 music
            new Func<GameObject, int, CharacterSkill>[] { FlashSkill, FinalSpark, Thunder },    // 4 lightning
            new Func<GameObject, int, CharacterSkill>[] { Rocket, Storm, StarRocket },          // 5 Hero6 the gunner
            new Func<GameObject, int, CharacterSkill>[] { ComboX, Slash, IchigoTornadoSkill },  // 6 Ichigo
            new Func<GameObject, int, CharacterSkill>[] { Monster, TornadoSword, Shield },      // 7 monster form
            new Func<GameObject, int, CharacterSkill>[] { DragonDance, Shadow, Meteor },        // 8 dragon form
        };

        static partial void AddHeroSkills(GameObject hero, int heroId)
        {
            // The swaps come before the skill loop because Rocket and Storm fetch the
            // Hero6BaseAttack with GetComponent.
            if (heroId == 2) Captain(hero);
            if (heroId == 5) Gunner(hero);
            var model = hero.transform.Find("Model").gameObject;
            (model.GetComponent<AnimationEventTrigger>() ?? Events(model)).makeDamageEvents[0] = BaseDamage(hero);
            // heroId indexes the nine rows, so it must be 0 to 8. Column i builds skill number i +
            // 1.
            for (int i = 0; i < 3; i++) heroSkills[heroId][i](hero, i + 1);
            AddPowerUps();
            Add<PlayerPetController>(new GameObject("Pet Controller"));
        }

        // The clip events of a model; slot 0 of the damage events is its blade landing.
        static AnimationEventTrigger Events(GameObject model)
        {
            var events = Add<AnimationEventTrigger>(model);
            // One entry is created so that callers can assign index 0.
            events.makeDamageEvents = new List<UnityEvent> { new UnityEvent() };
            events.makeSoundEvents = new List<UnityEvent>();
            return events;
        }

        /// <summary>
        /// The attack is looked up when the clip event fires, not now, so the event reaches the
        /// replacement that heroes 2 and 5 get from SwapBaseAttack.
        /// </summary>
        static UnityEvent BaseDamage(GameObject hero) => Event(() => hero.GetComponent<PlayerBaseAttack>().MakeDamage());

        // ---- shared parts ----

        static T Skill<T>(GameObject hero, int number) where T : CharacterSkill
        {
            var skill = Add<T>(new GameObject(typeof(T).Name));
            // Passing false keeps the zero local position, so every skill object sits at the
            // hero's origin.
            skill.transform.SetParent(hero.transform, false);
            Set(skill, "playerComponents", hero.GetComponent<PlayerComponents>());
            Set(skill, "skillNumber", number);
            // The main sound source is on the skill's own object; the extra sources from Sounds
            // sit on children.
            Set(skill, "mainSound", Add<AudioSource>(skill.gameObject));
            return skill;
        }

        // A damage carrier: a trigger box that hurts what it touches, put away until the skill shows it.
        static GameObject Carrier(string name, Transform parent, float w, float h, float ahead = 0)
        {
            var go = Hidden(name, parent, false);
            // ahead shifts the box forward along x, and the box stays vertically centred on the
            // carrier.
            Trigger(go, new Vector2(w, h), new Vector2(ahead, 0), HeroWeaponLayer);
            // Every carrier deals 1 damage.
            Add<SkillImpacter>(go).SetDamage(1);
            return go;
        }

        static List<T> Carriers<T>(string name, Transform parent, int count, float w, float h, Action<T> setup = null, float ahead = 0) where T : Component =>
            Many(count, i =>
            {
                var go = Carrier(name + " " + i, parent, w, h, ahead);
                // Every GameObject already has a Transform and a second one cannot be added, so
                // Transform pools take the carrier's own.
                var c = typeof(T) == typeof(Transform) ? (T)(Component)go.transform : Add<T>(go);
                setup?.Invoke(c);
                return c;
            });

        /// <summary>
        /// Six 0.5 boxes, each 0.6 ahead, moving at speed 20.
        /// </summary>
        static List<MultiSwordBullet> Bullets(string name, Transform parent) =>
            Carriers<MultiSwordBullet>(name, parent, 6, 0.5f, 0.5f, b => b.speed = 20, 0.6f);

        // A shot template: a rigid body without gravity, its projectile class and an "Impacter" child.
        static T Shot<T>(string name, float size) where T : Projectile
        {
            var go = Template(name);
            // With no gravity, shots fly straight; Backup turns gravity back on for its bomb.
            Add<Rigidbody2D>(go).gravityScale = 0;
            // The child is named "Impacter" because Storm finds the box by that name.
            var impacter = Child("Impacter", go.transform, false);
            Trigger(impacter, new Vector2(size, size), Vector2.zero, HeroWeaponLayer);
            var shot = Add<T>(go);
            var skillImpacter = Add<SkillImpacter>(impacter);
            skillImpacter.SetDamage(1);
            Set(shot, "impacter", skillImpacter);
            return shot;
        }

        static List<AudioSource> Sounds(Transform parent, int count) => Many(count, i => Add<AudioSource>(Child("Sfx " + i, parent, false)));

        static Text StackText(Transform parent) => Add<Text>(Child("Stack Text", parent));

        static void Stacks(CharacterSkill skill, int stacks)
        {
            // Skills start with all their stacks, current equal to max.
            Set(skill, "maxStack", stacks);
            Set(skill, "currentStack", stacks);
        }

        static Animator Anim(GameObject hero) => hero.transform.Find("Model").GetComponent<Animator>();

        // Heroes 2 and 5 attack with their own base attack in place of the plain one.
        static T SwapBaseAttack<T>(GameObject hero) where T : PlayerBaseAttack
        {
            var old = hero.GetComponent<PlayerBaseAttack>();
            var attack = Add<T>(hero);
            Set(attack, "skillNumber", 0);
            Set(attack, "playerComponents", hero.GetComponent<PlayerComponents>());
            // This is read before Destroy, so the new attack keeps the blade built in BuildHero.
            Set(attack, "impacter", Get<GameObject>(old, "impacter"));
            // Unity removes the component at the end of the frame, not immediately.
            Object.Destroy(old);
            // Without this, PlayerComponents would keep pointing at the destroyed attack.
            Set(hero.GetComponent<PlayerComponents>(), "playerBaseAttack", attack);
            return attack;
        }

        static void Captain(GameObject hero)
        {
            var attack = SwapBaseAttack<CaptainBaseAttack>(hero);
            Set(attack, "shieldPrefab", Shot<Projectile>("Shield Shot", 1).gameObject);
            Set(attack, "launchPos", At("Launch", hero.transform, 1.5f, 1));
            Set(attack, "sfxBaseAttack", Sounds(hero.transform, 1).ToArray());
            Engine.Fill(attack);
        }

        static void Gunner(GameObject hero)
        {
            var attack = SwapBaseAttack<Hero6BaseAttack>(hero);
            Set(attack, "projectilePrefab", Shot<Hero6NormalProjectile>("Bullet", 0.4f).gameObject);
            Set(attack, "launchPos", At("Launch", hero.transform, 1.5f, 1));
            Set(attack, "sfxNormalShot", Sounds(hero.transform, 1).ToArray());
            Engine.Fill(attack);
        }

        // ---- 0: sword summoner ----

        static CharacterSkill BigBlade(GameObject hero, int n)
        {
            var s = Skill<BigBladeFallSkill>(hero, n);
            s.delayFall = 0.3f;
            Set(s, "fallBladePool", Carriers<FallBlade>("Blade", s.transform, 3, 1, 3, b =>
            {
                b.fallSpeed = 20;
                // This is a quarter unit above the ground's top edge.
                b.groundY = Ground.groundHeight + 0.25f;
                // The -90 degree turn lays the 1 by 3 box flat, 3 wide and 1 high in world space.
                b.transform.eulerAngles = new Vector3(0, 0, -90);
            }));
            s.listDirEffect = Many(3, i => Hidden("Dirt " + i, s.transform, false).transform);
            s.asSFXMuaKiem = Sounds(s.transform, 2);
            return s;
        }

        static CharacterSkill MultiSword(GameObject hero, int n)
        {
            var s = Skill<FireMultiSwordSkill>(hero, n);
            s.listMultiSwordBullet = Bullets("Sword", s.transform);
            // Three launch points, 1.5 ahead, at heights 0.5, 0 and -0.5.
            s.listPositionFireBullet = Many(3, i => At("Launch", s.transform, 1.5f, 0.5f - 0.5f * i));
            s.asSFXMultiBlade = Sounds(s.transform, 2);
            s.playerMovement = hero.GetComponent<PlayerMovement>();
            s.playerBaseAttack = hero.GetComponent<PlayerBaseAttack>();
            s.anim = Anim(hero);
            return s;
        }

        static CharacterSkill Halo(GameObject hero, int n)
        {
            var s = Skill<InfinityHaloSkill>(hero, n);
            Set(s, "delayFire", 0.2f);
            Set(s, "offsetFire", 0.5f);
            Set(s, "haloEffect", Hidden("Halo", s.transform, false).transform);
            Set(s, "sfxActivateSound", Add<AudioSource>(s.gameObject));
            Set(s, "asSFXFire", Sounds(s.transform, 2));
            Set(s, "lightBulletPool", Bullets("Light", s.transform));
            Set(s, "listFireEffect", Many(6, i => Hidden("Fire Fx " + i, s.transform, false).transform));
            return s;
        }

        // ---- 1: blade thrower ----

        static CharacterSkill LongBlade(GameObject hero, int n)
        {
            var s = Skill<LongBladeSkill>(hero, n);
            s.longWeapon = Carrier("Long Weapon", s.transform, 6, 2);
            // The trigger already exists at this point, since AddHeroSkills finds or creates it on
            // the model before building any skill.
            s.animModelStickEvent = Anim(hero).GetComponent<AnimationEventTrigger>();
            s.listEffectDir = new List<ParticleSystem> { Add<ParticleSystem>(Child("Dirt", s.transform, false)) };
            return s;
        }

        static CharacterSkill WindBlade(GameObject hero, int n)
        {
            var s = Skill<WindBladeSkill>(hero, n);
            s.bladeSpeed = 20;
            s.animModelStickEvent = Anim(hero).GetComponent<AnimationEventTrigger>();
            // This relies on the "Impacter" child that BuildHero puts on every hero.
            s.weaponBox2D = hero.transform.Find("Impacter").GetComponent<BoxCollider2D>();
            Set(s, "blade1Pool", Carriers<Transform>("Wind A", s.transform, 3, 0.5f, 0.5f, null, 0.6f));
            Set(s, "blade2Pool", Carriers<Transform>("Wind B", s.transform, 3, 0.5f, 0.5f, null, 0.6f));
            return s;
        }

        static CharacterSkill Scythe(GameObject hero, int n)
        {
            var s = Skill<ScytheWheelSkill>(hero, n);
            s.bladeSpeed = 20;
            s.animModelStickEvent = Anim(hero).GetComponent<AnimationEventTrigger>();
            s.weaponBox2D = hero.transform.Find("Impacter").GetComponent<BoxCollider2D>();
            Set(s, "wheelPool", Carriers<Transform>("Wheel", s.transform, 3, 0.5f, 0.5f, null, 0.6f));
            Set(s, "asSFXWheel", Add<AudioSource>(s.gameObject));
            return s;
        }

        // ---- 2: Captain ----

        static CharacterSkill Backup(GameObject hero, int n)
        {
            var go = Template("Helicopter");
            var heli = Add<CaptainHelicopter>(go);
            Set(heli, "spineAnim", Add<SkeletonAnimation>(Child("Spine", go.transform, false)));
            // It starts 8 up, idles 3 up and leaves at 9 up, all at z 10 in its local space.
            Set(heli, "startLocalPos", new Vector3(2, 8, 10));
            Set(heli, "idleLocalPos", new Vector3(2, 3, 10));
            Set(heli, "disappearLocalPos", new Vector3(2, 9, 10));
            var bomb = Shot<HelicopterProjectile>("Bomb", 0.5f);
            // Shot turned gravity off; setting it back to 1 lets the bomb fall.
            bomb.GetComponent<Rigidbody2D>().gravityScale = 1;
            Set(heli, "projectilePrefab", bomb.gameObject);
            Set(heli, "launchPos", At("Launch", go.transform, 0, 0));
            // This launches down and forward at 45 degrees.
            Set(heli, "launchDir", new Vector2(1, -1));
            Set(heli, "speed", 8f);
            Set(heli, "fxExplosePrefab", Template("Explose Fx"));
            Set(heli, "sfxFire", Add<AudioSource>(go));
            var s = Skill<CaptainBackup>(hero, n);
            Set(s, "helicopter", heli);
            return s;
        }

        static CharacterSkill Regen(GameObject hero, int n)
        {
            var s = Skill<CaptainRegen>(hero, n);
            Set(s, "fxHeal", Add<ParticleSystem>(s.gameObject));
            return s;
        }

        static CharacterSkill Rush(GameObject hero, int n)
        {
            var s = Skill<CaptainRush>(hero, n);
            Set(s, "rushSpeed", 30f);
            Set(s, "distance", 6f);
            Set(s, "impacter", Carrier("Rush Impacter", s.transform, 2, 2).GetComponent<SkillImpacter>());
            Set(s, "textStack", StackText(s.transform));
            Set(s, "fxRush", Add<ParticleSystem>(s.gameObject));
            Stacks(s, 2);
            return s;
        }

        // ---- 3: music ----

        static CharacterSkill Sonic(GameObject hero, int n)
        {
            var s = Skill<SonicWaveSkill>(hero, n);
            s.animModelStickEvent = Anim(hero).GetComponent<AnimationEventTrigger>();
            Set(s, "sonicWavePool", Bullets("Wave", s.transform));
            Set(s, "sourcePosition", At("Launch", s.transform, 0.5f, 1));
            Set(s, "fxMusic", Hidden("Fx Music", s.transform, false));
            return s;
        }

        static CharacterSkill Crescendo(GameObject hero, int n)
        {
            var s = Skill<CrescendoSkill>(hero, n);
            Set(s, "playerHealth", hero.GetComponent<PlayerHealth>());
            var trail = Hidden("Trail", s.transform, false);
            Add<TrailRenderer>(trail);
            Set(s, "trail", trail.transform);
            Set(s, "weapon", Carrier("Weapon", s.transform, 3, 3).transform);
            Set(s, "demoHand", Hidden("Hand", s.transform, false).transform);
            Set(s, "playerAnim", Anim(hero));
            Set(s, "waveEffect", Add<ParticleSystem>(Child("Wave Fx", s.transform, false)));
            Set(s, "colliderWave", Carriers<Transform>("Wave", s.transform, 3, 1, 1));
            return s;
        }

        static CharacterSkill Aria(GameObject hero, int n)
        {
            var s = Skill<AriaOfPersistenceSkill>(hero, n);
            Set(s, "playerHealth", hero.GetComponent<PlayerHealth>());
            Set(s, "shieldEffect", Hidden("Shield", s.transform, false));
            Set(s, "dynamicWeapon", Carrier("Dynamic Weapon", s.transform, 4, 4));
            Set(s, "sfxMusicShield", Add<AudioSource>(s.gameObject));
            return s;
        }

        // ---- 4: lightning, skills by stacks ----

        static CharacterSkill FlashSkill(GameObject hero, int n)
        {
            var s = Skill<Flash>(hero, n);
            s.speed = 30;
            s.distance = 6;
            s.phiHo = Child("Phi Ho", s.transform, false);
            Add<ParticleSystem>(s.phiHo);
            s.boxWeapon = Carrier("Box Weapon", s.transform, 2, 2);
            s.textStack = StackText(s.transform);
            s.meshRenderer = Add<MeshRenderer>(Child("Mesh", s.transform, false));
            Stacks(s, 2);
            return s;
        }

        static CharacterSkill FinalSpark(GameObject hero, int n)
        {
            var s = Skill<FinalSparkSkill>(hero, n);
            Set(s, "playerMovement", hero.GetComponent<PlayerMovement>());
            Set(s, "anim", Anim(hero));
            s.textStack = StackText(s.transform);
            Set(s, "asSFXFlash", Add<AudioSource>(s.gameObject));
            Set(s, "lightWeapon", Carrier("Light Weapon", s.transform, 8, 2));
            Stacks(s, 2);
            return s;
        }

        static CharacterSkill Thunder(GameObject hero, int n)
        {
            var s = Skill<ThunderStormSkill>(hero, n);
            Set(s, "playerMovement", hero.GetComponent<PlayerMovement>());
            Set(s, "anim", Anim(hero));
            s.textStack = StackText(s.transform);
            Set(s, "listASThunder", Sounds(s.transform, 2));
            Set(s, "listThunder", Carriers<Transform>("Bolt", s.transform, 3, 1, 8));
            Stacks(s, 2);
            return s;
        }

        // ---- 5: Hero6 the gunner ----

        static CharacterSkill Rocket(GameObject hero, int n)
        {
            var s = Skill<Hero6Rocket>(hero, n);
            Set(s, "baseAttack", hero.GetComponent<Hero6BaseAttack>());
            var rocket = Shot<Hero6RocketProjectile>("Rocket", 0.5f);
            Set(rocket, "visual", Child("Visual", rocket.transform, false).transform);
            // The finder looks ahead only, clear of the hero that launches it.
            var finder = Trigger(Child("Finder", rocket.transform, false), new Vector2(5, 6), new Vector2(3, 0), 0);
            Set(rocket, "targetFinder", Add<Hero6RocketTargetFinder>(finder.gameObject));
            Set(rocket, "fxExplose", Add<ParticleSystem>(Child("Fx Explose", rocket.transform, false)));
            Set(rocket, "originSize", new Vector2(0.5f, 0.5f));
            Set(rocket, "exploseSize", new Vector2(3, 3));
            Set(rocket, "sfxFire", Add<AudioSource>(rocket.gameObject));
            Set(rocket, "sfxImpact", Add<AudioSource>(rocket.gameObject));
            Set(rocket, "rangeToReachTarget", 0.3f);
            Set(rocket, "rotateSpeed", 600f);
            Set(s, "projectilePrefab", rocket.gameObject);
            Set(s, "launchPos", At("Launch", s.transform, 1.5f, 1));
            return s;
        }

        static CharacterSkill Storm(GameObject hero, int n)
        {
            var s = Skill<Hero6BulletStorm>(hero, n);
            Set(s, "baseAttack", hero.GetComponent<Hero6BaseAttack>());
            Set(s, "bulletPrefab", Shot<Hero6NormalProjectile>("Storm Bullet", 0.4f).gameObject);
            Set(s, "launchPos", At("Launch", s.transform, 1.5f, 1));
            var impactor = Shot<Hero6StormImpactor>("Storm Impactor", 1);
            // This lookup by name works because Shot always names its box child "Impacter".
            Set(impactor, "boxImpactor", impactor.transform.Find("Impacter").GetComponent<BoxCollider2D>());
            Set(s, "impactorPrefab", impactor.gameObject);
            Set(s, "sfxFire", Sounds(s.transform, 2).ToArray());
            return s;
        }

        static CharacterSkill StarRocket(GameObject hero, int n)
        {
            var s = Skill<Hero6StarRocketSkill>(hero, n);
            var star = Shot<StarRocketProjectile>("Star Rocket", 0.6f);
            Set(star, "visual", Child("Visual", star.transform, false));
            Set(star, "fxExplose", Add<ParticleSystem>(Child("Fx Explose", star.transform, false)));
            Set(star, "sfxFire", Add<AudioSource>(star.gameObject));
            Set(star, "sfxImpact", Add<AudioSource>(star.gameObject));
            Set(s, "starRocketPrefab", star.gameObject);
            Set(s, "rocketFragmentPrefab", Shot<StarRocketFragment>("Fragment", 0.4f).gameObject);
            Set(s, "textStackPrefab", StackText(s.transform));
            Set(s, "launchPos", At("Launch", s.transform, 1.5f, 1));
            Stacks(s, 2);
            return s;
        }

        // ---- 6: Ichigo ----

        static CharacterSkill ComboX(GameObject hero, int n)
        {
            var s = Skill<IchigoComboX>(hero, n);
            Set(s, "impacter", Carrier("Combo Impacter", s.transform, 3, 3).GetComponent<SkillImpacter>());
            Set(s, "projectileX", Shot<Projectile>("Projectile X", 2));
            Set(s, "launchPos", At("Launch", s.transform, 2, 1));
            Set(s, "speed", 20f);
            Set(s, "timeLife", 0.5f);
            return s;
        }

        static CharacterSkill Slash(GameObject hero, int n)
        {
            var s = Skill<IchigoSlash>(hero, n);
            Set(s, "slasher", Carrier("Slasher", s.transform, 16, 8));
            var model = Anim(hero).gameObject;
            Set(s, "characterRenderer", model.GetComponent<MeshRenderer>() ?? Add<MeshRenderer>(model));
            return s;
        }

        static CharacterSkill IchigoTornadoSkill(GameObject hero, int n)
        {
            var s = Skill<IchigoTornado>(hero, n);
            // Launched from the hero's feet: its reach starts just ahead of the hero.
            var tornado = Shot<Projectile>("Tornado", 2);
            // The shot's root is an inactive template, so its children are not active in the
            // hierarchy; without the true argument the impacter's box would not be found at all.
            // It is the only BoxCollider2D under this shot.
            tornado.GetComponentInChildren<BoxCollider2D>(true).offset = new Vector2(2, 1);
            Set(s, "tornadoPrefab", tornado.gameObject);
            Set(s, "textStackPrefab", StackText(s.transform));
            Stacks(s, 2);
            return s;
        }

        // ---- 7: monster form ----

        static CharacterSkill Monster(GameObject hero, int n)
        {
            var s = Skill<MonsterTransform>(hero, n);
            var monsterModel = Hidden("Monster Model", s.transform, false);
            var anim = Add<Animator>(monsterModel);
            // The monster model's clip lands the same base damage as the hero's own model.
            Events(monsterModel).makeDamageEvents[0] = BaseDamage(hero);
            s.characterModel = Anim(hero).gameObject;
            s.playerMovement = hero.GetComponent<PlayerMovement>();
            s.playerHealth = hero.GetComponent<PlayerHealth>();
            s.speedUpFactor = 1.5f;
            Set(s, "overrideBaseAttackCooldown", 0.3f);
            s.fxTransform = Add<ParticleSystem>(Child("Fx Transform", s.transform, false));
            s.asSFXStepBull = Sounds(s.transform, 2);
            var monster = Add<MonsterController>(hero);
            // It is added disabled, so it gets no Update until something enables it.
            monster.enabled = false;
            monster.playerBaseAttack = hero.GetComponent<PlayerBaseAttack>();
            monster.stickmanController = hero.GetComponent<StickmanController>();
            monster.playerMovement = hero.GetComponent<PlayerMovement>();
            monster.playerRigid2D = hero.GetComponent<Rigidbody2D>();
            monster.playerInput = hero.GetComponent<PlayerInput>();
            monster.anim = anim;
            s.monsterController = monster;
            return s;
        }

        static CharacterSkill TornadoSword(GameObject hero, int n)
        {
            var s = Skill<TornadoSwordSkill>(hero, n);
            var model = Anim(hero).gameObject;
            s.characterModel = model;
            var tornado = Hidden("Tornado", s.transform, false);
            var weapon = Carrier("Dynamic Weapon", tornado.transform, 3, 3);
            // Carrier hides its object; turning it on here leaves the hidden tornado parent as the
            // only thing that decides whether it is out.
            weapon.SetActive(true);
            s.dynamicWeapon = weapon.GetComponent<BoxCollider2D>();
            // The tornado and the hero's model swap visibility with each other.
            s.activeTornado = Event(() => { tornado.SetActive(true); model.SetActive(false); });
            s.deActiveTornado = Event(() => { tornado.SetActive(false); model.SetActive(true); });
            return s;
        }

        static CharacterSkill Shield(GameObject hero, int n)
        {
            var s = Skill<LightShield>(hero, n);
            s.playerHealth = hero.GetComponent<PlayerHealth>();
            s.shieldEffect = Hidden("Shield", s.transform, false);
            return s;
        }

        // ---- 8: dragon form ----

        static CharacterSkill DragonDance(GameObject hero, int n)
        {
            var s = Skill<DragonDanceSkill>(hero, n);
            var dragons = new List<GameObject>();
            foreach (var field in new[] { "dragon1", "dragon2" })
            {
                var go = Carrier(field, s.transform, 1.5f, 1.5f);
                Add<TrailRenderer>(Child("Trail", go.transform, false));
                // Carriers start hidden; each dragon is shown here so it is out when the skill
                // wakes.
                go.SetActive(true);
                var dragon = Add<DragonController>(go);
                // The dragon controllers start disabled.
                dragon.enabled = false;
                Set(dragon, "disapearY", 8f);
                // The string is both the object's name and the skill field it fills, so it must
                // match a field of DragonDanceSkill.
                Set(s, field, dragon);
                dragons.Add(go);
            }
            Set(s, "asSFXDragon", Add<AudioSource>(s.gameObject));
            // The skill's Awake finds each dragon's trail while it is out; this, woken next, puts them away.
            Set(ActivityEvents(s.gameObject), "awakeEvent", new[] { Event(() => dragons.ForEach(go => go.SetActive(false))) });
            s.playerHealth = hero.GetComponent<PlayerHealth>();
            return s;
        }

        static CharacterSkill Shadow(GameObject hero, int n)
        {
            var s = Skill<ShadowSkill>(hero, n);
            // A 1 by 4 trigger on the skill object itself, on layer 0, starting disabled.
            Trigger(s.gameObject, new Vector2(1, 4), Vector2.zero, 0).enabled = false;
            var clone = Template("Shadow Clone");
            Add<Animator>(clone);
            Add<TheShadowController>(clone);
            var weapon = Carrier("Clone Weapon", clone.transform, 4, 2);
            weapon.SetActive(true);
            // The weapon sits two units ahead of the clone and is active, so it comes out with the
            // clone.
            weapon.transform.localPosition = new Vector3(2, 0, 0);
            Set(s, "shadowClone", clone);
            return s;
        }

        static CharacterSkill Meteor(GameObject hero, int n)
        {
            var s = Skill<MeteorSkill>(hero, n);
            Set(s, "meteorSpeed", 15f);
            // Five meteors, matched by five of each kind of ground effect.
            Set(s, "listMeteor", Carriers<Transform>("Meteor", s.transform, 5, 1.5f, 1.5f));
            Set(s, "listFxGround", Many(5, i => Add<ParticleSystem>(Child("Ground Fx " + i, s.transform, false))));
            Set(s, "listFxGround2", Many(5, i => Hidden("Ground Fx2 " + i, s.transform, false)));
            Set(s, "listExplosionSound", Sounds(s.transform, 2));
            Set(s, "listFallSound", Sounds(s.transform, 2));
            return s;
        }

        // ---- power-ups and pets ----

        // A button per carried magnet or double gold, and the three active power-ups the manager turns on.
        static void AddPowerUps()
        {
            var canvas = Canvas("Canvas Power Up");
            var manager = Add<PowerUpManager>(new GameObject("Power Up Manager"));
            // GameObject.Find returns only active objects, so the managers object built in
            // BuildGameplayScene must be active and keep this exact name.
            var durations = GameObject.Find("Gameplay Managers").GetComponent<DurationSkillManager>();
            Set(manager, "buttonMagnet", Child("Magnet Slot", canvas.transform));
            Set(manager, "buttonDoubleGold", Child("Double Gold Slot", canvas.transform));
            Set(manager, "powerUpButtonSkills", Many(2, i =>
            {
                // Two power-up buttons, both hidden at start.
                var button = Add<PowerUpButtonSkill>(Hidden("Power Up Button " + i, canvas.transform));
                Set(button, "icon", Add<Image>(button.gameObject));
                var shower = Add<PowerUpShower>(Child("Shower", button.transform));
                Set(shower, "txtVolume", Add<Text>(Child("Volume", shower.transform)));
                Set(button, "powerUpShower", shower);
                Set(button, "imgCooldown", Add<Image>(Hidden("Cooldown", button.transform)));
                Set(button, "txtCooldown", Add<Text>(Child("Text Cooldown", button.transform)));
                Add<Button>(button.gameObject).onClick.AddListener(button.OnTriggerPowerUp);
                return button;
            }));
            // Each active power-up sits on a hidden child named after its EPowerUp and is given
            // the scene's DurationSkillManager.
            manager.activePowerUpMagnet = PowerUp<ActivePowerUpMagnet>(manager, EPowerUp.MAGNET, durations);
            manager.activePowerUpDoubleGold = PowerUp<ActivePowerUpDoubleGold>(manager, EPowerUp.DOUBLEGOLD, durations);
            var jetpack = PowerUp<ActivePowerUpJetpack>(manager, EPowerUp.JETPACK, durations);
            Add<AudioSource>(jetpack.gameObject);
            jetpack.speedFactor = 3;
            jetpack.jetpackEffect = Hidden("Jetpack Effect", jetpack.transform, false).transform;
            manager.activePowerUpJetPack = jetpack;
        }

        static T PowerUp<T>(PowerUpManager manager, EPowerUp kind, DurationSkillManager durations) where T : ActivePowerUp
        {
            var power = Add<T>(Hidden(kind.ToString(), manager.transform, false));
            power.ePowerUp = kind;
            Set(power, "durationSkillManager", durations);
            return power;
        }

        // Pets 0..5 (the menu's pet data): even ones fly beside the hero's head, odd ones run at its heels.
        static partial void RegisterHeroPrefabs()
        {
            for (int i = 0; i < 6; i++)
            {
                // id is copied for the lambda because the for variable is shared by all
                // iterations.
                int id = i;
                Engine.RegisterPrefab("Prefabs/Pets/Pref Pet " + id, () => Pet(id));
            }
        }

        static GameObject Pet(int id)
        {
            var pet = Add<CompanionController>(Template("Pref Pet " + id));
            // Ids 0, 2 and 4 fly; ids 1, 3 and 5 run.
            pet.isFlyingPet = id % 2 == 0;
            pet.speed = 3;
            pet.offsetSpeed = 1;
            pet.yGround = Ground.groundHeight;
            // Every pet follows 1.5 behind the hero, and flying pets sit 1.5 higher.
            pet.offsetWayPoint = new Vector2(-1.5f, pet.isFlyingPet ? 1.5f : 0);
            return pet.gameObject;
        }
    }
}
