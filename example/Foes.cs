using System;
using System.Collections.Generic;
using Common.Pooling;
using Gameplay;
using Gameplay.Character;
using Gameplay.Combat;
using MyNamespace;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.StandIn;

namespace Example
{
    // Stands in for the foes' animation clips: setting a clip's trigger starts it, and its events run after their
    // times. A new clip drops the events still pending from another; a last clip (a death) ends the animator.
    // Enemies also attack once the hero comes within reach ahead of them, as their idle clip's event would.
    public class ClipEvents : MonoBehaviour
    {
        [Serializable]
        public class Clip
        {
            public string trigger;
            public float time;
            public bool last;
            public UnityEvent events;
        }

        public Animator animator;
        public List<Clip> clips = new List<Clip>();
        public float reach;
        public UnityEvent onReach = new UnityEvent();
        private readonly List<(float at, Clip clip)> playing = new List<(float, Clip)>();
        private bool ended, reached;

        public void Add(string trigger, float time, UnityAction call, bool last = false)
        {
            var events = new UnityEvent();
            events.AddListener(call);
            clips.Add(new Clip { trigger = trigger, time = time, last = last, events = events });
        }

        private void OnEnable()
        {
            playing.Clear();
            ended = reached = false;
        }

        private void Update()
        {
            if (reach > 0 && !reached && transform.position.x > ComponentCacher.PlayerTrans.position.x
                && transform.position.x - ComponentCacher.PlayerTrans.position.x < reach)
            {
                reached = true;
                onReach.Invoke();
            }

            var started = new HashSet<string>();
            foreach (var clip in clips)
            {
                if (ended || !started.Contains(clip.trigger) && !animator.StandInTriggers.Remove(Animator.StringToHash(clip.trigger))) continue;
                if (started.Add(clip.trigger)) playing.RemoveAll(p => p.clip.trigger != clip.trigger);
                playing.Add((Time.time + clip.time, clip));
            }
            foreach (var clip in clips) ended |= clip.last && started.Contains(clip.trigger);
            foreach (var p in playing.FindAll(p => Time.time >= p.at))
            {
                playing.Remove(p);
                p.clip.events.Invoke();
            }
        }
    }

    // The foes as pooled templates: enemies, sword trap, javelin, shots and bosses, their bodies and weapons on the
    // foes' layers.
    public static partial class Host
    {
        static partial void RegisterFoePrefabs()
        {
            Engine.RegisterPrefab("Prefabs/Gameplay/Enemy 0", () => Enemy("Enemy 0", false));
            Engine.RegisterPrefab("Prefabs/Gameplay/Enemy 1", () => Enemy("Enemy 1", true));
            Engine.RegisterPrefab("Prefabs/Gameplay/Sword Trap", SwordTrap);
            Engine.RegisterPrefab("Prefabs/Gameplay/Javelin", Javelin);
            Engine.RegisterPrefab("Prefabs/Gameplay/Enemy Shot", () => FoeShot<Enemy5Bullet>("Enemy Shot"));
            Engine.RegisterPrefab("Prefabs/Gameplay/Boss Shot", () => FoeShot<EnemyProjectile>("Boss Shot"));
            Engine.RegisterPrefab("Prefabs/Gameplay/Tune Shot", TuneShot);
            Engine.RegisterPrefab("Prefabs/Gameplay/Blood", () => Template("Blood"));
            Engine.RegisterPrefab("Prefabs/Gameplay/Boss 0", () => Boss("Boss 0", false));
            Engine.RegisterPrefab("Prefabs/Gameplay/Boss 1", () => Boss("Boss 1", true));
        }

        static partial void AddFoes(StuffGenerator generator)
        {
            Get<List<ObjectPoolItem>>(generator, "listEnemy").Add(Pool("Enemy 1", 2));
            Get<List<GameObject>>(generator, "listBoss").Add(Resources.Load<GameObject>("Prefabs/Gameplay/Boss 1"));
            Set(generator.GetComponent<JavelinTrigger>(), "javelinItem", Pool("Javelin", 3));
        }

        static void Bonus(GameObject go, int points) =>
            Add<BonusStuffGameplay>(go).listBonus.Add(new BonusUnit { bonusThing = BonusStuff.COIN, bonusValue = points });

        static void SoftBody(GameObject go, Vector2 size, float lift, Transform center = null) =>
            AddBody<Body>(go, go.transform, Trigger(Child("Soft Body", go.transform, false), size, new Vector2(0, lift), FoeLayer), center);

        // A trap's parts: a soft body the hero breaks it by (its TrapBody on that child, so breaking hides only the
        // soft body), a stat that breaks on any hit, and a blade that hurts the hero by 1.
        static void TrapParts(Trap trap, Vector2 size, float lift)
        {
            var soft = Trigger(Child("Soft Body", trap.transform, false), size, new Vector2(0, lift), FoeLayer);
            var body = AddBody<TrapBody>(soft.gameObject, trap.transform, soft);
            var impacter = Add<SkillImpacter>(Child("Impacter", trap.transform, false));
            Trigger(impacter.gameObject, size * 0.8f, new Vector2(0, lift), FoeWeaponLayer);
            impacter.SetDamage(1);
            Set(trap, "impacter", impacter);
            Set(trap, "trapBody", body);
            Set(trap, "trapStat", Add<TrapStat>(trap.gameObject));
        }

        // An enemy: 1 health, 10 points; it attacks once the hero is 3 units ahead (the ranged one at 8):
        // "Atk" hits (or shoots) 0.3 s in, and it bleeds 0.1 s into its death ("Die2").
        static GameObject Enemy(string name, bool ranged)
        {
            var go = Template(name);
            Add<Rigidbody2D>(go).isKinematic = true;
            var anim = Add<Animator>(Child("Model", go.transform, false));
            SoftBody(go, new Vector2(0.8f, 1.6f), 0.8f);
            Set(Add<Stat>(go), "originHealth", 1);
            Bonus(go, 10);
            var attacker = Add<EnemyAttacker>(go);
            var enemy = Add<EnemyController>(go);
            Set(enemy, "anim", anim);
            Set(enemy, "bloodItem", Pool("Blood", 3));
            Set(enemy, "hardBloodItem", Pool("Blood", 3));
            var clips = Add<ClipEvents>(go);
            clips.animator = anim;
            clips.reach = ranged ? 8 : 3;
            clips.onReach = Event(enemy.Attack);
            clips.Add("Die2", 0.1f, enemy.MakeBloodEffect, true);
            if (!ranged)
            {
                clips.Add("Atk", 0.3f, attacker.MakeDamage);
                return go;
            }
            var skill = Add<Enemy5Skill>(go);
            Set(skill, "projectileItem", Pool("Enemy Shot", 3));
            Set(skill, "firePosition", At("Fire Position", go.transform, -1.2f, 1));
            clips.Add("Atk", 0.3f, skill.FireProjectile);
            return go;
        }

        static GameObject SwordTrap()
        {
            var go = Template("Sword Trap");
            var trap = Add<SwordTrap>(go);
            TrapParts(trap, new Vector2(0.6f, 1.2f), 0.6f);
            Set(trap, "visual", Child("Visual", go.transform, false));
            Set(trap, "fxBroke", Add<ParticleSystem>(Child("Fx Broke", go.transform, false)));
            Bonus(go, 5);
            return go;
        }

        // A javelin flies left at 10 units a second at the height of the hero's chest.
        static GameObject Javelin()
        {
            var go = Template("Javelin");
            Add<Rigidbody2D>(go).isKinematic = true;
            Add<Animator>(Child("Model", go.transform, false));
            var trap = Add<JavelinTrap>(go);
            trap.moveSpeed = 10;
            TrapParts(trap, new Vector2(1.5f, 0.3f), 0.5f);
            Bonus(go, 5);
            return go;
        }

        // A shot: aimed 3.5 ahead of the hero and 0.7 up at speed 2, so it meets a hero running at 7.
        static GameObject FoeShot<T>(string name) where T : Trap
        {
            var go = Template(name);
            Add<Rigidbody2D>(go).isKinematic = true;
            var shot = Add<T>(go);
            TrapParts(shot, new Vector2(0.4f, 0.4f), 0);
            Set(shot, "visualProjectile", Child("Visual", go.transform, false));
            Set(shot, "explose", Hidden("Explose", go.transform, false));
            Set(shot, "speed", 2f);
            return go;
        }

        static GameObject TuneShot()
        {
            var go = FoeShot<Boss5Projectile>("Tune Shot");
            Add<SpriteRenderer>(go.transform.Find("Visual").gameObject);
            Set(go.GetComponent<Boss5Projectile>(), "visualSprite", new[] { new Sprite(), new Sprite() });
            return go;
        }

        // A call that hides the object (a lambda would keep hiding the template's own, not its copy's).
        static UnityAction Hider(GameObject go)
        {
            return (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), ActivityEvents(go), "DisableObject");
        }

        // A boss's weapon: a hitbox that hurts the hero by 1.
        static GameObject Weapon(GameObject boss, string name, Vector2 size)
        {
            var go = Hidden(name, boss.transform, false);
            Trigger(go, size, Vector2.zero, FoeWeaponLayer);
            Set(Add<TrapImpacter>(go), "damage", 1);
            return go;
        }

        // A boss that comes in, runs its attacks one after another and dies by its stage's health. Its clips:
        // "Appear" starts the battle 1 s in, "Atk1" hits and "Atk2" shoots 0.3 s in, "Throw" throws the spear (Boss 1:
        // the boomerang), "Devil Hand" puts the hand away 2 s in, "Hit" bleeds and counts towards the shield, and
        // "Die" kills it, blows it up 1 s later and hides it 1 s after that.
        static GameObject Boss(string name, bool boomerang)
        {
            var go = Template(name);
            Add<Rigidbody2D>(go).isKinematic = true;
            var anim = Add<Animator>(Child("Model", go.transform, false));
            SoftBody(go, new Vector2(2, 3), 0, go.transform);
            var health = Add<BossHealth>(go);
            Set(health, "maxHealthStage", Many(10, i => 10 + 5 * i));
            health.listBlood = Many(2, i => Hidden("Blood " + i, go.transform, false));
            Engine.Fill(health);
            health.healBarTrans.gameObject.SetActive(false);
            health.flashScreen.enabled = false;
            var attacker = Add<EnemyAttacker>(go);
            var shots = Add<EnemyProjectileTrigger>(go);
            Set(shots, "projectileItem", Pool("Boss Shot", 3));
            Set(shots, "firePosition", At("Mouth", go.transform, -1.5f, 0.5f));
            var boss = Add<BossController>(go);
            boss.moveSpeed = new BossSpeed { appear = 6, idle = 1, accost = 8 };
            boss.idleXArea = new Vector2(2, 6);
            boss.idleYArea = new Vector2(-1.5f, 1.5f);

            var melee = Add<BossMeleeAttack>(go);
            melee.atkNumber = 1;
            var range = Add<BossRangeAttack>(go);
            range.atkNumber = 2;
            var spear = Add<SpearThrower>(go);
            spear.speed = 40;
            spear.transSpear = Weapon(go, "Spear", new Vector2(0.3f, 1.5f)).transform;
            spear.throwPos = At("Throw Position", go.transform, 0, 2);
            spear.hitGroundFX = Add<ParticleSystem>(Child("Spear Fx", go.transform, false));
            spear.asHitGround = Add<AudioSource>(go);
            var devil = Add<DevilHand>(go);
            devil.devilHand = Weapon(go, "Devil Hand", new Vector2(2, 2));
            var meteors = Add<MeteorInvoker>(go);
            meteors.meteorSpeed = 8;
            meteors.listMeteor = Many(3, i => Weapon(go, "Meteor " + i, Vector2.one).transform);
            meteors.listGroundFx = Many(3, i => Add<ParticleSystem>(Child("Meteor Ground Fx " + i, go.transform, false)));
            meteors.listExploseFx = Many(3, i => Add<ParticleSystem>(Child("Meteor Fx " + i, go.transform, false)));
            meteors.listExplosionSound = Many(3, i => Add<AudioSource>(Child("Meteor Sound " + i, go.transform, false)));
            var shout = Add<SilentShout>(go);
            shout.silentDuration = 2;
            shout.silentEffect = Hidden("Silent Effect", go.transform, false);
            shout.tuneEffect = Hidden("Tune Effect", go.transform, false);
            Set(shout, "projectileItem", Pool("Tune Shot", 4));
            Set(shout, "firePosition", At("Shout Position", go.transform, -1.5f, 0.5f));
            var bees = Add<BeeInvoker>(go);
            bees.atkNumber = 3;
            bees.numberOfInvokedBee = 3;
            bees.listBee = Many(3, i => Bee(go, i));
            var shield = Add<MagicShield>(go);
            shield.bossController = boss;
            shield.shield = Add<Animator>(Hidden("Shield", go.transform, false));
            boss.bossAttack = new List<BossAttack> { melee, range, spear, devil, Add<FlashAttack>(go), Add<FlashIdle>(go), meteors, shout, bees };
            foreach (var attack in boss.bossAttack) attack.delayToTheNextAttack = new Vector2(0.5f, 1f);

            var clips = Add<ClipEvents>(go);
            clips.animator = anim;
            clips.Add("Appear", 1, boss.StartBattle);
            clips.Add("Atk1", 0.3f, attacker.MakeDamage);
            clips.Add("Atk2", 0.3f, shots.FireProjectile);
            clips.Add("Hit", 0, shield.BeHit);
            clips.Add("Hit", 0, (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), health, "MakeBloodOnHitEffect"));
            clips.Add("Devil Hand", 2, Hider(devil.devilHand));
            clips.Add("Die", 0, boss.ToDieState, true);
            clips.Add("Die", 1, boss.ExplosionOnDie, true);
            clips.Add("Die", 2, Hider(go), true);
            if (!boomerang)
            {
                clips.Add("Throw", 0.3f, spear.ThrowSpear);
                return go;
            }
            var thrown = Add<Boomerang>(go);
            thrown.throwSpeed = 12;
            thrown.offsetThrow = new Vector2(-1, 0.5f);
            thrown.boomerangIdleDuration = 0.3f;
            thrown.transBoomerang = Weapon(go, "Boomerang", new Vector2(0.8f, 0.8f)).transform;
            boss.bossAttack[2] = thrown;
            clips.Add("Throw", 0.3f, thrown.ThrowTheBoomerang);
            return go;
        }

        static LittleBee Bee(GameObject boss, int i)
        {
            var bee = Add<LittleBee>(Weapon(boss, "Bee " + i, new Vector2(0.5f, 0.5f)));
            bee.idlePos = 6;
            bee.outScreen = -12;
            bee.speed = 15;
            bee.delayToAttack = 0.3f;
            bee.anim = Add<Animator>(bee.gameObject);
            bee.flySound = bee.dieSound = Add<AudioSource>(bee.gameObject);
            bee.flashEffect = Hidden("Bee Flash " + i, boss.transform, false).transform;
            return bee;
        }
    }
}
