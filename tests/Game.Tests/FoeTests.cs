/*
 * Drives combat in the "Gameplay" scene: ordinary enemies, traps, javelins, enemy shots and the
 * boss with its attacks, shield, death and revive handling. Each test uses the local StartRun,
 * then spawns foes ahead of the hero and steps the engine until they are within reach. Strike or
 * Shoot then lands the hit. Checks read the hero's health, kill points, the live pooled copies
 * found through ObjectPooler's private "pools" dictionary, and the game states recorded in states.
 * The last two tests pin down bee timing and single-hit damage, which the full boss fight depends
 * on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Pooling;
using Example;
using Gameplay;
using Gameplay.Character;
using Gameplay.Combat;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    // Runs of hero 0 in "Gameplay" with the generator held, so only the foes a test brings come at the hero.
    public class FoeTests : RunTest
    {
        /// <summary>
        /// These read the scene each time, so they follow the hero and the managers after every
        /// step.
        /// </summary>
        static float HeroX => Hero.position.x;
        static int Hp => Scene.PlayerHealth.CurrentHealth;
        static int Points => Scene.PlayerScoreManager.KillingPoint;

        /// <summary>
        /// Every test here starts with six health, so a single hit shows as Hp 5.
        /// </summary>
        ComponentCacher StartRun() => base.StartRun(health: 6, hold: true, seconds: 2.2f);

        // The attack button, then its clip's hit frame and end.
        static void Strike()
        {
            Press("Button Attack");
            // Calling the hit frame and the clip end right after the press puts the whole attack
            // in one frame. So the foe distance checked just before decides whether it lands.
            Scene.PlayerBaseAttack.MakeDamage();
            Scene.StickmanController.FinishAttackAnimation();
        }

        // The live copies of a pooled template.
        static List<GameObject> Live(string prefab) =>
            Host.Get<Dictionary<GameObject, List<GameObject>>>(ObjectPooler.Instance, "pools")
                .TryGetValue(Resources.Load<GameObject>("Prefabs/Gameplay/" + prefab), out var pool) ? pool.FindAll(go => go.activeSelf) : new List<GameObject>();

        /// <summary>
        /// If the child is missing, Find returns null and .gameObject throws a
        /// NullReferenceException.
        /// </summary>
        static bool Shown(GameObject go, string child) => go.transform.Find(child).gameObject.activeSelf;

        [Fact]
        public void EnemyHitsTheHeroAndDiesByItsBladeForPointsKillsAndQuests()
        {
            StartRun();
            Spawn(Enemy(0), HeroX + 8);
            Run(1.2f);
            // An enemy spawned 8 units ahead reaches the hero within 1.2 s and costs one health.
            Assert.Equal(5, Hp);

            var enemy = Spawn(Enemy(0), HeroX + 6);
            // 2.3 units is close enough for the blade to reach before the enemy touches the hero.
            StepUntil(() => enemy.transform.position.x - HeroX <= 2.3f);
            int points = Points;
            Strike();
            Run(0.3f);
            // A killed enemy is worth 10 kill points.
            Assert.Equal(points + 10, Points);
            Assert.Equal(5, Hp);
            Assert.False(enemy.GetComponent<Body>().SoftBody.enabled);
            // The first kill switches the multi-kill counter on.
            Assert.True(Object.FindObjectOfType<MultiKillCounter>().enabled);
            Run(3);
            // Three seconds after death the body is returned to its pool, inactive.
            Assert.False(enemy.activeSelf);
            SceneManager.LoadScene("Main");
            // These are read right after loading "Main", so the kill and the per-game kill are
            // counted by the time "Gameplay" is left.
            Assert.Equal(1, Data.GameStatistics.GetData(EMainQuest.TOTALKILL));
            Assert.Equal(1, Data.GameStatistics.GetData(EMainQuest.KILLAGAME));
        }

        [Fact]
        public void TrapsHurtOnContactBreakForTheirBonusAndJavelinsComeOnTheSubStageSchedule()
        {
            var cc = StartRun();
            // Host.Get reads the generator's private swordTrap field.
            var sword = Host.Get<ObjectPoolItem>(cc.StuffGenerater, "swordTrap");
            Spawn(sword, HeroX + 4);
            Run(1);
            Assert.Equal(5, Hp);
            var trap = Spawn(sword, HeroX + 4);
            StepUntil(() => trap.transform.position.x - HeroX <= 2);
            int points = Points;
            Strike();
            Run(0.05f);
            // A broken trap is worth 5 kill points, and afterwards both of its visible parts are
            // hidden and it no longer hurts.
            Assert.Equal(points + 5, Points);
            Assert.False(Shown(trap, "Visual") || Shown(trap, "Soft Body"));
            Run(1);
            Assert.Equal(5, Hp);

            // A javelin: a warning ahead, then it flies at the hero and hurts; another breaks by the blade.
            var warning = Host.Get<GameObject>(cc.JavelinTrigger, "warning");
            // The coroutine runs on the cacher, because the trigger only provides it.
            cc.StartCoroutine(cc.JavelinTrigger.TriggerJavelin(1));
            Run(0.1f);
            Assert.True(warning.activeSelf);
            Run(2.5f);
            // About 2.5 s after the warning, the javelin has flown in and taken one health: 5
            // becomes 4.
            Assert.Equal(4, Hp);
            cc.StartCoroutine(cc.JavelinTrigger.TriggerJavelin(1));
            StepUntil(() => Live("Javelin").Any(j => j.transform.position.x - HeroX <= 2));
            points = Points;
            Strike();
            Run(0.1f);
            // A javelin broken by the blade gives 5 points and does no damage.
            Assert.Equal(points + 5, Points);
            Assert.Equal(4, Hp);

            // On the schedule: stage 1's second sub-stage calls one two grounds in.
            cc.PlayerHealth.CanBeHit = false;
            cc.StuffGenerater.generatorPaused = false;
            StepUntil(() => warning.activeSelf, 30);
            // The scheduled warning arrives in sub-stage index 1.
            Assert.Equal(1, cc.StageManager.currentSubStage);
            Run(1.1f);
            // 1.1 s after the warning, exactly one javelin is live.
            Assert.Single(Live("Javelin"));
        }

        [Fact]
        public void EnemyShotsFlyAtTheHeroHurtAndBreakOnImpactOrWhenHit()
        {
            StartRun();
            var shooter = Spawn(Enemy(1), HeroX + 9);
            Run(1.5f);
            Assert.Equal(5, Hp);
            var shot = Live("Enemy Shot").Single();
            Assert.True(Shown(shot, "Explose"));
            // The shot has stopped and shows its explosion; the shooter is left at 1 health.
            Assert.Equal(Vector2.zero, shot.GetComponent<Rigidbody2D>().velocity);
            Assert.Equal(1, shooter.GetComponent<Stat>().CurrentHealth);

            Spawn(Enemy(1), HeroX + 9);
            // Only shots still showing their visual are in flight, so the step loop waits for one
            // within 2.2 units of the hero.
            StepUntil(() => Live("Enemy Shot").Any(b => Shown(b, "Visual") && b.transform.position.x - HeroX <= 2.2f));
            var next = Live("Enemy Shot").First(b => Shown(b, "Visual"));
            Strike();
            Run(0.1f);
            // The blade explodes the shot before it reaches the hero, so health stays at 5.
            Assert.True(Shown(next, "Explose"));
            Assert.Equal(5, Hp);
        }

        // The stage's end: its boss comes in and starts the battle when its appear clip ends.
        BossController Boss()
        {
            Scene.GameStateManager.InvokeGameStateEvent(GameState.INVOKEBOSS);
            var boss = Object.FindObjectOfType<BossController>();
            // Waiting for RESUME hands back a boss that is ready to fight. Tests that check the
            // appear phase invoke the boss themselves.
            StepUntil(() => states.Contains(GameState.RESUME));
            return boss;
        }

        // A hero's shot on the boss's soft body for a few steps: like the skills' carriers, it has no body of its own.
        static void Shoot(BossController boss, int damage = 1)
        {
            var shot = new GameObject("Hero Shot");
            // As a trigger, the collider reports the overlap without pushing the soft body.
            shot.AddComponent<BoxCollider2D>().isTrigger = true;
            shot.AddComponent<SkillImpacter>().SetDamage(damage);
            shot.transform.position = boss.Body.SoftBody.transform.position;
            // 0.05 s lets the physics step report the overlap.
            Run(0.05f);
            // Destroying the carrier makes each call exactly one hit, which the shield's five-hit
            // count relies on.
            Object.Destroy(shot);
        }

        [Fact]
        public void BossAppearsSlidesInAndFightsItsAttacksInTurn()
        {
            var cc = StartRun();
            cc.GameStateManager.InvokeGameStateEvent(GameState.INVOKEBOSS);
            var boss = Object.FindObjectOfType<BossController>();
            Assert.Same(ComponentCacher.CameraTrans, boss.transform.parent);
            // The boss is parented to the camera at local (12, 0, 10), so it keeps pace with the
            // view while it slides in.
            Assert.Equal(new Vector3(12, 0, 10), boss.transform.localPosition);
            Assert.Same(boss.appearState, boss.currentState);
            Assert.Equal(10, boss.bossHealth.CurrentHealth);
            Run(1.5f);
            Assert.Same(boss.idleState, boss.currentState);
            // After 1.5 s it is idle and has slid to a local x between 2 and 6.
            Assert.InRange(boss.transform.localPosition.x, 2, 6);
            StepUntil(() => states.Contains(GameState.RESUME));
            Assert.True(boss.bossHealth.healBarTrans.gameObject.activeSelf);

            // Each attack in turn, the hero healed as it starts: what it takes off and what shows meanwhile.
            var attacks = boss.bossAttack.Select(a => a.GetType().Name).ToList();
            // The order of the components is the order the loop meets the attacks. Index i ties
            // each name to show[i] and taken[i], so all three lists must stay in the same order.
            Assert.Equal(new[] { "BossMeleeAttack", "BossRangeAttack", "SpearThrower", "DevilHand", "FlashAttack", "FlashIdle", "MeteorInvoker", "SilentShout", "BeeInvoker" }, attacks);
            var taken = new int[attacks.Count];
            var shown = new bool[attacks.Count];
            var bees = boss.GetComponent<BeeInvoker>().listBee;
            float lastTune = 0, unlocked = 0;
            // One check per attack, in the order of the names above, telling whether that attack's
            // effect appeared.
            Func<bool>[] show =
            {
                () => Mathf.Abs(boss.transform.position.x - HeroX) < 3,
                () => Live("Boss Shot").Any(shot => Shown(shot, "Explose")),
                () => boss.GetComponent<SpearThrower>().hitGroundFX.isPlaying,
                () => boss.GetComponent<DevilHand>().devilHand.activeSelf,
                () => Mathf.Abs(boss.transform.position.x - HeroX) < 3,
                () => !boss.Body.SoftBody.enabled,
                () => boss.GetComponent<MeteorInvoker>().listGroundFx.Any(fx => fx.isPlaying),
                () => cc.PlayerInput.isSkillInUse && cc.ListImgLockSkill.Skip(1).All(img => img.enabled),
                () => bees.All(bee => bee.gameObject.activeSelf),
            };
            for (int i = 0; i < attacks.Count; i++)
            {
                StepUntil(() => boss.isAttacking);
                // Healing to 6 as each attack starts makes 6 - Hp the damage of that attack alone.
                cc.PlayerHealth.SetHealth(6);
                // The cap is 20 * 60 = 1200 steps per attack, so a stuck attack ends the loop
                // instead of hanging.
                for (int frame = 0; frame < 20 * 60 && boss.isAttacking; frame++)
                {
                    int hp = Hp;
                    Engine.Step();
                    // The OR keeps the flag once any single frame has shown the effect.
                    shown[i] |= show[i]();
                    // Index 7 is SilentShout, so this records the time of the last hit during the
                    // shout.
                    if (i == 7 && Hp < hp) lastTune = Time.time;
                    // shown[7] stays true during the bee attack too, so the unlock time can be
                    // taken after the shout's own loop has ended.
                    if (shown[7] && unlocked == 0 && !cc.PlayerInput.isSkillInUse) unlocked = Time.time;
                }
                taken[i] = 6 - Hp;
            }
            // Where keeps only the names whose effect was seen, so equality means every attack
            // showed.
            Assert.Equal(attacks, attacks.Where((name, i) => shown[i]));
            // Melee, range, spear and devil hand each take one health; FlashAttack and FlashIdle
            // take none.
            Assert.Equal(new[] { 1, 1, 1, 1, 0, 0 }, taken.Take(6));
            // The shout's four tune shots hurt, and the skills stay locked until 2 s after the last.
            Assert.Equal(4, taken[7]);
            Assert.InRange(unlocked - lastTune, 1.9f, 2.3f);
            Assert.False(cc.ListImgLockSkill[1].enabled);
        }

        [Fact]
        public void BossOneThrowsItsBoomerangWhichHurtsAndComesBack()
        {
            var cc = StartRun();
            // Setting the boss list before Boss() makes the stage call boss 1.
            cc.StageManager.stageData.listBossID = new List<int> { 1 };
            var boss = Boss();
            var boomerang = boss.GetComponent<Boomerang>().transBoomerang.gameObject;
            StepUntil(() => boomerang.activeSelf, 20);
            int hp = Hp;
            StepUntil(() => !boomerang.activeSelf);
            // The boomerang is hidden again once back, having taken one health on the way.
            Assert.Equal(hp - 1, Hp);
            Assert.False(boss.isAttacking);
        }

        [Fact]
        public void BossBarFollowsHitsShieldsAfterFiveAndAtZeroItDiesExplodesCountsAndTheRunGoesToThePortal()
        {
            var cc = StartRun();
            cc.PlayerHealth.CanBeHit = false;
            var quests = GameInit.Instance.DailyQuestManager;
            quests.DailyQuestData.CurrentDailyQuestID = 2; // today's third quest: kill a boss
            var boss = Boss();
            var health = boss.bossHealth;
            Shoot(boss);
            Assert.Equal(0.9f, health.valueBar.fillAmount, 3);
            // One hit of 1 on a 10-health boss fills the bar to 0.9 and shows "9/10".
            Assert.Equal("9/10", health.valueText.text);

            // Five hits within a second raise the shield for five seconds.
            var shield = boss.GetComponent<MagicShield>().shield.gameObject;
            // With the first hit, four more at 0.05 s each put five hits well inside one second.
            for (int i = 0; i < 4; i++) Shoot(boss);
            Assert.True(shield.activeSelf);
            // Host.Get reads the boss's private canBeHit flag.
            Assert.False(Host.Get<bool>(boss, "canBeHit"));
            // 5.5 s outlasts the five-second shield.
            Run(5.5f);
            Assert.True(Host.Get<bool>(boss, "canBeHit"));

            // Each round takes about 0.35 s, so five hits span about 1.4 s and the shield does not
            // rise again.
            while (health.CurrentHealth > 0)
            {
                Shoot(boss);
                Run(0.3f);
            }
            Assert.Same(boss.gonnaDieState, boss.currentState);
            Assert.False(health.healBarTrans.gameObject.activeSelf);
            int killed = Data.GameStatistics.BossKilled;
            StepUntil(() => states.Contains(GameState.BOSSEXPLOSE));
            // SkipWhile drops the earlier states, so the three after FINISHBOSS must come in
            // exactly this order with nothing between them.
            Assert.Equal(new[] { GameState.FINISHBOSS, GameState.KILLEDBOSS, GameState.BOSSEXPLOSE }, states.SkipWhile(s => s != GameState.FINISHBOSS));
            Assert.Equal(0, cc.StageManager.numberOfBoss);
            Assert.Equal(killed + 1, Data.GameStatistics.BossKilled);
            // The third daily quest counts the kill, so its progress goes to 1.
            Assert.Equal(1, quests.CurrentProgress);
            StepUntil(() => states.Contains(GameState.COMEINPORTAL));
            Assert.Contains(GameState.COMEINPORTAL, states);
            Assert.False(boss.gameObject.activeSelf);
        }

        [Fact]
        public void BossStopsAttackingWhenTheHeroFallsAndResumesAfterARevive()
        {
            var cc = StartRun();
            var boss = Boss();
            StepUntil(() => boss.isAttacking);
            // The hero is killed directly, without health loss, so only the death path is tested.
            cc.PlayerHealth.PlayerDie();
            Assert.False(boss.isPlayerAlive || boss.Body.SoftBody.enabled);
            var saveMe = Canvas<CanvasSaveMe>();
            StepUntil(() => saveMe.gameObject.activeSelf);
            StepUntil(() => !boss.isAttacking);
            Run(3);
            // Three seconds later the boss still has not started another attack.
            Assert.False(boss.isAttacking);

            int health = boss.bossHealth.CurrentHealth;
            Wallet.Gold = 5000;
            saveMe.UseSaveMe(false);
            HideClipEnds(saveMe);
            // The revive raises REBORN and then START, nothing else.
            Assert.Equal(new[] { GameState.REBORN, GameState.START }, states.SkipWhile(s => s != GameState.REBORN));
            Assert.True(boss.isPlayerAlive && boss.Body.SoftBody.enabled);
            // After the revive, the boss stands one point above its health at the fall.
            Assert.Equal(health + 1, boss.bossHealth.CurrentHealth);
            StepUntil(() => boss.isAttacking, 1.5f);
            Assert.True(boss.isAttacking);
        }

        // ---- the faults the boss fights rest on ----

        [Fact]
        public void BeeInvokerSendsTheFreeBeesAndLeavesOneStillFlying()
        {
            StartRun();
            Scene.GameStateManager.InvokeGameStateEvent(GameState.INVOKEBOSS);
            var boss = Object.FindObjectOfType<BossController>();
            var invoker = boss.GetComponent<BeeInvoker>();
            var bees = invoker.listBee;
            // Sending the first bee ahead of MakeAttack leaves it already flying when the invoker
            // picks its bees.
            bees[0].Attack(1.5f);
            boss.StartCoroutine(invoker.MakeAttack());
            Run(1.3f);
            // The busy bee stays at y 1.5 while the free one ends at -2.1.
            Assert.Equal(1.5f, bees[0].transform.localPosition.y, 3);
            Assert.Equal(-2.1f, bees[1].transform.localPosition.y, 3);
        }

        [Fact]
        public void AKillingBlowTakesItsDamageOnce()
        {
            StartRun();
            var boss = Boss();
            // A single 10-damage shot on a 10-health boss leaves exactly 0, not below, and moves
            // it to gonnaDieState.
            Shoot(boss, 10);
            Assert.Equal(0, boss.bossHealth.CurrentHealth);
            Assert.Same(boss.gonnaDieState, boss.currentState);
        }
    }
}
