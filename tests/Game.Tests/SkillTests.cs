/*
 * Plays each hero's three skills, the carried power-ups, the pet, the monster form and the boss's
 * flash attack in a live run, and checks what they do to foes, to the hero and to the skill UI.
 * Every test starts a run through StartRun, whose setup callback writes the pet id and the
 * duration and cooldown of skill slots 1 to 3. Most tests then press on-screen buttons, advance
 * time with Run, Engine.Step or StepUntil, and place foes with Foe. Where a skill waits on an
 * animation clip, the test raises the clip's event or FinishAttackAnimation itself. Game-state
 * events such as the portal, the boss's end and the revive are raised by hand through
 * GameStateManager to check that skills are cut short and made ready again.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using Gameplay;
using Gameplay.Character;
using Gameplay.Combat;
using Gameplay.Projectile;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using static ScriptableObjectData;

namespace Game.Tests
{
    // The heroes' skills, the carried power-ups, the pet and the monster form, played in the "Gameplay" scene.
    public class SkillTests : RunTest
    {
        // A run of the hero on empty grounds, as at a trial's end: its skills last 2 s and cool down for 4 s.
        ComponentCacher StartRun(int heroId, int petId = -1, float duration = 2, int health = 3) => base.StartRun(heroId, health, true, setup: () =>
        {
            // With no pet asked for, the default of -1 is written as it stands.
            GameplayConstructor.PetID = petId;
            // Only slots 1 to 3 of ListSkill are rewritten; slot 0 keeps whatever the data holds.
            for (int i = 1; i < 4; i++)
            {
                MainCharacterData.ListSkill[i].Duration = duration;
                // The cooldown is fixed at 4 s, unlike the duration. The "4" cooldown texts and
                // the 4.1 s waits before stacks refill throughout the tests depend on this number.
                MainCharacterData.ListSkill[i].Cooldown = 4;
            }
        });

        /// <summary>
        /// The first skill of hero 0 shows its timers, kills a foe in front of the camera, locks
        /// the other two slots while it lasts, refuses a press during its cooldown and works again
        /// once the cooldown has run out.
        /// </summary>
        [Fact]
        public void FallingBladesStartOnAPressShowTheirTimesHitAFoeEndAndAreReadyAfterTheCooldown()
        {
            var cc = StartRun(0);
            var skill = Object.FindObjectOfType<BigBladeFallSkill>();
            // The foe is placed relative to the camera, not the hero, because the blades fall
            // across the screen.
            var foe = Foe(ComponentCacher.CameraTrans.position.x + 3);
            Press("Button Skill 1");
            // One frame is stepped so the cooldown text and fill are written before they are read;
            // the text then shows the full 4 s.
            Engine.Step();
            Assert.Equal("4", cc.ListTxtCDSkill[1].text);
            Assert.True(cc.ListImgCDSkill[1].fillAmount > 0.9f);
            Assert.True(cc.DurationSkillManager.listIconDuration[0].skillIcon.gameObject.activeSelf);
            // While slot 1 is in use, the lock images of slots 2 and 3 are both on.
            Assert.True(cc.ListImgLockSkill[2].enabled && cc.ListImgLockSkill[3].enabled);
            Assert.True(cc.PlayerInput.isSkillInUse);
            // The blade pool is reached by its field name.
            var blades = Host.Get<List<FallBlade>>(skill, "fallBladePool");
            Assert.True(blades[0].gameObject.activeSelf);
            // 1.2 s is still inside the 2 s duration, and the foe must already be dead by then.
            Run(1.2f);
            Assert.Equal(0, foe.CurrentHealth);
            // 1.2 + 1 = 2.2 s has passed, which is beyond the 2 s duration, so the skill and its
            // duration icon are off.
            Run(1);
            Assert.False(cc.PlayerInput.isSkillInUse);
            Assert.False(cc.DurationSkillManager.listIconDuration[0].skillIcon.gameObject.activeSelf);
            // At 2.2 s the 4 s cooldown is still running, so this press starts nothing.
            Press("Button Skill 1");
            Assert.False(cc.PlayerInput.isSkillInUse);
            // 4.2 s after the first press the fill is 0. The test therefore expects the cooldown
            // to count from the press, not from the end of the duration; counting from the end
            // would leave about 0.55 of it at this point.
            Run(2);
            Assert.Equal(0, cc.ListImgCDSkill[1].fillAmount);
            Press("Button Skill 1");
            Assert.True(cc.PlayerInput.isSkillInUse);
            // The hero still has all 3 health: the foe never touched it.
            Assert.Equal(3, cc.PlayerHealth.CurrentHealth);
        }

        // A coin the host's generator would lay, above the hero's reach.
        static GameObject Coin(Vector3 at)
        {
            // The coin is a fresh copy of the prefab loaded from Resources, placed where the test
            // asks.
            var coin = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Gameplay/GOLD"));
            coin.transform.position = at;
            // It is switched on explicitly, because the tests treat a coin turning inactive as the
            // sign that it was collected.
            coin.SetActive(true);
            return coin;
        }

        /// <summary>
        /// A carried magnet and a carried double gold each get a button at the start of the run.
        /// The magnet spends one unit per use and pulls in coins out of reach; the double gold
        /// spends its only unit, hides its button and doubles each coin's value until its time runs
        /// out.
        /// </summary>
        [Fact]
        public void CarriedMagnetAndDoubleGoldGetButtonsThatSpendOneAndPullInOrDoubleTheGoldForTheirTime()
        {
            var bought = Data.BoughtPowerUpData;
            // Two magnets are owned and one is carried, so after a use the stock should read 1.
            bought.ModifyPowerUpItem(EPowerUp.MAGNET, 2);
            bought.AddCarryPowerUp(EPowerUp.MAGNET);
            bought.ModifyPowerUpItem(EPowerUp.DOUBLEGOLD, 1);
            bought.AddCarryPowerUp(EPowerUp.DOUBLEGOLD);
            var cc = StartRun(0);
            var magnet = GameObject.Find("Canvas Power Up/MAGNET").GetComponent<Button>();
            var doubleGold = GameObject.Find("Canvas Power Up/DOUBLEGOLD").GetComponent<Button>();
            // Starting the run empties the carried list; the carried items now live only as
            // buttons.
            Assert.Empty(bought.CarryPowerUps);
            // Only the magnet and double gold were carried, so no jetpack object exists.
            Assert.Null(Object.FindObjectOfType<ActivePowerUpJetpack>());

            // Three coins lie 2, 3 and 4 units ahead at a height of 3, where only the magnet can
            // bring them in.
            var coins = Enumerable.Range(0, 3).Select(i => Coin(Hero.position + new Vector3(2 + i, 3, 0))).ToList();
            magnet.onClick.Invoke();
            Assert.Equal(1, bought.GetPowerUpItemValue(EPowerUp.MAGNET));
            Assert.True(cc.PlayerGoldManager.magnetEffect.activeSelf);
            Run(1);
            Assert.All(coins, coin => Assert.False(coin.activeSelf));
            // A second click while the magnet is still active spends nothing: the stock stays at
            // 1.
            magnet.onClick.Invoke();
            Assert.Equal(1, bought.GetPowerUpItemValue(EPowerUp.MAGNET));
            // 15 s is long enough for the magnet effect and the static isUsingAbility flag to end.
            Run(15);
            Assert.False(cc.PlayerGoldManager.magnetEffect.activeSelf);
            Assert.False(PlayerGoldManager.isUsingAbility);

            doubleGold.onClick.Invoke();
            // The single double gold is spent, so its count falls to 0 and its button is hidden.
            Assert.Equal(0, bought.GetPowerUpItemValue(EPowerUp.DOUBLEGOLD));
            Assert.False(doubleGold.gameObject.activeSelf);
            Assert.Equal(2, cc.PlayerGoldManager.RuntimeBonusFactor);
            int gold = cc.PlayerGoldManager.CollectedGold;
            // This coin lies 1 ahead and 0.5 up, in the hero's path, so it is collected without
            // the magnet.
            Coin(Hero.position + new Vector3(1, 0.5f, 0));
            Run(0.3f);
            // With RuntimeBonusFactor at 2, one coin adds 2 to CollectedGold.
            Assert.Equal(gold + 2, cc.PlayerGoldManager.CollectedGold);
            Run(15);
            // After another 15 s the factor is back to 1.
            Assert.Equal(1, cc.PlayerGoldManager.RuntimeBonusFactor);
        }

        /// <summary>
        /// A carried jetpack fires on its own shortly after the start, with no button. The hero
        /// flies faster than 7 and cannot be hurt until the jetpack object is gone, at x of 300 or
        /// more; after landing the hero runs again and a hit costs health.
        /// </summary>
        [Fact]
        public void ACarriedJetpackFliesTheHeroUnhittableUntilItsDistanceThenLands()
        {
            Data.BoughtPowerUpData.ModifyPowerUpItem(EPowerUp.JETPACK, 1);
            Data.BoughtPowerUpData.AddCarryPowerUp(EPowerUp.JETPACK);
            var cc = StartRun(0);
            var jetpack = Object.FindObjectOfType<ActivePowerUpJetpack>();
            // No press is made: the jetpack is already flying by 1.2 s.
            Run(1.2f);
            Assert.IsType<StickmanNoneState>(cc.StickmanController.CurrentState);
            Assert.True(jetpack.jetpackEffect.gameObject.activeSelf);
            Assert.True(cc.PlayerMovement.currentSpeed > 7);
            // Hit(1) during the flight leaves health at 3.
            Hit(1);
            Assert.Equal(3, cc.PlayerHealth.CurrentHealth);
            // Up to 60 one-second steps are run, stopping early once the jetpack is destroyed;
            // Unity's == null is true for a destroyed object.
            for (int i = 0; i < 60 && jetpack != null; i++) Run(1);
            Assert.True(jetpack == null);
            Assert.True(Hero.position.x >= 300);
            // Two more seconds let the hero land and go back to the run state before it is hit.
            Run(2);
            Assert.IsType<StickmanRunState>(cc.StickmanController.CurrentState);
            Hit(1);
            // The same Hit(1) now costs one health: 3 falls to 2.
            Assert.Equal(2, cc.PlayerHealth.CurrentHealth);
        }

        /// <summary>
        /// Pet 1 is spawned at the start more than 5 units behind the hero. At each of two checks 3
        /// s apart it sits on the ground, no more than 3 units behind the hero's position plus its
        /// offsetWayPoint.
        /// </summary>
        [Fact]
        public void TheSelectedPetAppearsAtTheStartAndFollowsTheHero()
        {
            StartRun(0, petId: 1);
            var pet = Object.FindObjectOfType<CompanionController>();
            Assert.True(pet.gameObject.activeSelf);
            Assert.True(pet.transform.position.x < Hero.position.x - 5);
            for (int i = 0; i < 2; i++)
            {
                Run(3);
                // offsetWayPoint is cast to Vector3 so it can be added to the hero's position.
                var place = Hero.position + (Vector3)pet.offsetWayPoint;
                // The range allows the pet to trail up to 3 units behind its target point but
                // never to lead it.
                Assert.InRange(pet.transform.position.x, place.x - 3, place.x);
                // The precision of 1 compares the heights rounded to one decimal place.
                Assert.Equal(Ground.groundHeight, pet.transform.position.y, 1);
            }
        }

        /// <summary>
        /// Hero 7's first skill, lasting 4 s here, swaps in the monster model and disables the
        /// stickman controller. While it lasts the hero runs 1.5 times faster and cannot be hit;
        /// afterwards everything, speed included, is restored.
        /// </summary>
        [Fact]
        public void MonsterFormSwapsTheHeroSpeedsItUpRunsJumpsDashesAttacksAndTurnsBack()
        {
            var cc = StartRun(7, duration: 4);
            var monster = Hero.GetComponent<MonsterController>();
            var model = Hero.Find("Model").gameObject;
            var monsterModel = Object.FindObjectOfType<MonsterTransform>().transform.Find("Monster Model").gameObject;
            // The base speed and the ground height are taken before the press, for comparison
            // after the form ends.
            float speed = cc.PlayerMovement.currentSpeed, ground = Hero.position.y;
            Press("Button Skill 1");
            // The hero cannot be hit from the moment of the press, before the swap shows.
            Assert.False(cc.PlayerHealth.CanBeHit);
            Run(0.6f);
            Assert.True(monsterModel.activeSelf && !model.activeSelf && monster.enabled && !cc.StickmanController.enabled);
            // The speed is compared to two decimal places; with a base of 10, for example, 15 is
            // expected.
            Assert.Equal(speed * 1.5f, cc.PlayerMovement.currentSpeed, 2);
            // The form comes with a leap, then runs, attacks, jumps and dashes down from high enough.
            Assert.True(Hero.position.y > ground + 1);
            Run(1.5f);
            Assert.IsType<MonsterRunState>(monster.currentState);
            var foe = Foe(Hero.position.x + 1.5f);
            Press("Button Attack");
            Assert.IsType<MonsterRunAttackState>(monster.currentState);
            // The first damage event of the monster model's clip is invoked by hand, and the
            // attack is then ended with FinishAttackAnimation.
            monsterModel.GetComponent<AnimationEventTrigger>().makeDamageEvents[0].Invoke();
            Run(0.05f);
            Assert.Equal(0, foe.CurrentHealth);
            monster.FinishAttackAnimation();
            Run(0.3f);
            Press("Button Jump");
            Assert.IsType<MonsterJump1State>(monster.currentState);
            // Steps continue until the hero is at least 2.2 above the ground, with 1 as
            // StepUntil's limit, so the downward swipe comes from high enough.
            StepUntil(() => Hero.position.y >= ground + 2.2f, 1);
            EasyTouch.StandInSwipe(EasyTouch.SwipeDirection.Down, Vector3.zero);
            Run(0.2f);
            // After 0.2 s the dash has brought the hero back to the ground height, compared to one
            // decimal place.
            Assert.Equal(ground, Hero.position.y, 1);
            // By now at least 0.6 + 1.5 + 0.05 + 0.3 + 0.2 + 2.5 = 5.15 s have passed since the
            // press, beyond the 4 s duration.
            Run(2.5f);
            Assert.True(!monsterModel.activeSelf && model.activeSelf && !monster.enabled && cc.StickmanController.enabled);
            Assert.True(cc.PlayerHealth.CanBeHit);
            Assert.Equal(speed, cc.PlayerMovement.currentSpeed, 2);
        }

        /// <summary>
        /// Hero 1's three skills each kill a foe in their own way: the long blade through its fire
        /// event, the wind blades flying 8 units ahead, and the scythe wheel. Each one ends within
        /// about 2.3 s.
        /// </summary>
        [Fact]
        public void TheBladeThrowersLongBladeWindBladesAndScytheWheelHitFoesWhileTheyLast()
        {
            var cc = StartRun(1);
            var foe = Foe(Hero.position.x + 3);
            Press("Button Skill 1");
            // The skill only changes the attack, so a normal attack press is needed to use it.
            Press("Button Attack");
            Assert.IsType<StickmanRunAttackState>(cc.StickmanController.CurrentState);
            var longBlade = Object.FindObjectOfType<LongBladeSkill>();
            // The clip event that brings out the long weapon is invoked by hand.
            longBlade.fireBladeEvent.Invoke();
            Assert.True(longBlade.longWeapon.activeSelf);
            Run(0.05f);
            Assert.Equal(0, foe.CurrentHealth);
            cc.StickmanController.FinishAttackAnimation();
            Run(2.2f);
            Assert.False(cc.PlayerInput.isSkillInUse);

            var wind = Object.FindObjectOfType<WindBladeSkill>();
            // Both wind blade pools are joined so a single check covers any blade that was fired.
            var pools = Host.Get<List<Transform>>(wind, "blade1Pool").Concat(Host.Get<List<Transform>>(wind, "blade2Pool")).ToList();
            Press("Button Skill 2");
            // The skill's weaponBox2D is off while the skill lasts; it is checked to be on again
            // after it ends.
            Assert.False(wind.weaponBox2D.enabled);
            // 8 units ahead is beyond the reach of a normal swing, so only a flying blade can kill
            // this foe.
            foe = Foe(Hero.position.x + 8);
            Press("Button Attack");
            ClipDamage();
            // Exactly one blade across both pools is active after one attack.
            Assert.Single(pools, blade => blade.gameObject.activeSelf);
            Run(0.6f);
            Assert.Equal(0, foe.CurrentHealth);
            cc.StickmanController.FinishAttackAnimation();
            Run(2);
            // 0.6 + 2 = 2.6 s after the press, the duration is over and weaponBox2D is back on.
            Assert.True(wind.weaponBox2D.enabled);

            // Only the first wheel in the pool is watched.
            var wheel = Host.Get<List<Transform>>(Object.FindObjectOfType<ScytheWheelSkill>(), "wheelPool")[0];
            Press("Button Skill 3");
            foe = Foe(Hero.position.x + 8);
            Press("Button Attack");
            ClipDamage();
            Assert.True(wheel.gameObject.activeSelf);
            Run(0.8f);
            Assert.Equal(0, foe.CurrentHealth);
            Run(1.5f);
            // 2.3 s after the press the wheel has been put back.
            Assert.False(wheel.gameObject.activeSelf);
            Assert.Equal(3, cc.PlayerHealth.CurrentHealth);
        }

        /// <summary>
        /// Hero 4's first three skills each hold 2 stacks. A press spends one stack; pressing with
        /// 0 stacks does nothing; once the 4 s cooldown has passed both stacks come back together.
        /// The dash moves the hero more than 6 units in 0.4 s while hiding its mesh.
        /// </summary>
        [Fact]
        public void TheLightningHerosStackSkillsSpendAStackAPressHitFoesAndRefillAfterTheCooldown()
        {
            var cc = StartRun(4);
            var flash = Object.FindObjectOfType<Flash>();
            var foe = Foe(Hero.position.x + 4);
            float x = Hero.position.x;
            Press("Button Skill 1");
            Engine.Step();
            // During the dash the weapon box is on and the hero's mesh is hidden; both are
            // reversed when the dash ends.
            Assert.True(flash.boxWeapon.activeSelf && !flash.meshRenderer.enabled);
            Run(0.4f);
            Assert.True(Hero.position.x - x > 6);
            Assert.True(!flash.boxWeapon.activeSelf && flash.meshRenderer.enabled);
            Assert.Equal(0, foe.CurrentHealth);
            // One of the 2 stacks is left, and the text shows "1".
            Assert.Equal("1", flash.textStack.text);
            Press("Button Skill 1");
            Run(0.4f);
            Assert.Equal(0, flash.CurrentStack);
            // Spending the last stack starts the cooldown, shown as "4".
            Assert.Equal("4", cc.ListTxtCDSkill[1].text);
            Press("Button Skill 1");
            Engine.Step();
            // With 0 stacks the press starts no dash, so the weapon box stays off.
            Assert.False(flash.boxWeapon.activeSelf);
            Run(4.1f);
            // 4.1 s is just past the 4 s cooldown, and the count is back at 2.
            Assert.Equal(2, flash.CurrentStack);

            var spark = Object.FindObjectOfType<FinalSparkSkill>();
            // The light weapon is reached by its field name.
            var light = Host.Get<GameObject>(spark, "lightWeapon");
            foe = Foe(Hero.position.x + 3);
            Press("Button Skill 2");
            Assert.True(light.activeSelf);
            Assert.IsType<StickmanRunAttackState>(cc.StickmanController.CurrentState);
            Run(0.1f);
            Assert.Equal(0, foe.CurrentHealth);
            // The light attack clip ends: it puts the light away (no code does) and ends the attack.
            light.SetActive(false);
            cc.StickmanController.FinishAttackAnimation();
            Assert.Equal("1", spark.textStack.text);
            Press("Button Skill 2");
            light.SetActive(false);
            cc.StickmanController.FinishAttackAnimation();
            Assert.Equal("4", cc.ListTxtCDSkill[2].text);
            Press("Button Skill 2");
            Assert.False(light.activeSelf);
            // After the cooldown both stacks return, and the press that follows brings the light
            // out again.
            Run(4.1f);
            Assert.Equal(2, spark.CurrentStack);
            Press("Button Skill 2");
            Assert.True(light.activeSelf);
            light.SetActive(false);
            cc.StickmanController.FinishAttackAnimation();

            var thunder = Object.FindObjectOfType<ThunderStormSkill>();
            // The foe stands at the camera's x, where the bolts come down.
            foe = Foe(ComponentCacher.CameraTrans.position.x);
            Press("Button Skill 3");
            Run(0.2f);
            // After 0.2 s every bolt in the list is active.
            Assert.All(Host.Get<List<Transform>>(thunder, "listThunder"), bolt => Assert.True(bolt.gameObject.activeSelf));
            Assert.Equal(0, foe.CurrentHealth);
            // One press spends one stack, leaving 1.
            Assert.Equal(1, thunder.CurrentStack);
            Assert.Equal(3, cc.PlayerHealth.CurrentHealth);
        }

        /// <summary>
        /// Hero 2's base attack throws a shield. Skill 1 calls a helicopter that fires projectiles
        /// and leaves within 4 s; skill 2 heals one point at once; skill 3 is a dash of more than 6
        /// units during which the hero cannot be hit.
        /// </summary>
        [Fact]
        public void TheCaptainThrowsHisShieldCallsTheHelicopterHealsAndRushes()
        {
            var cc = StartRun(2);
            Assert.IsType<CaptainBaseAttack>(cc.PlayerBaseAttack);
            var foe = Foe(Hero.position.x + 4);
            Press("Button Attack");
            ClipDamage();
            Run(0.3f);
            Assert.Equal(0, foe.CurrentHealth);
            cc.StickmanController.FinishAttackAnimation();

            var backup = Object.FindObjectOfType<CaptainBackup>();
            // The helicopter is reached through the backup skill's field.
            var heli = Host.Get<CaptainHelicopter>(backup, "helicopter");
            Press("Button Skill 1");
            Run(1);
            Assert.True(heli.gameObject.activeSelf);
            // The projectile pool already holds projectiles 1 s after the press.
            Assert.NotEmpty(Host.Get<List<HelicopterProjectile>>(heli, "projectilePools"));
            foe = Foe(ComponentCacher.CameraTrans.position.x + 5);
            Run(0.7f);
            Assert.Equal(0, foe.CurrentHealth);
            // 1 + 0.7 + 2.3 = 4 s after the press the helicopter is gone and the skill has ended.
            Run(2.3f);
            Assert.False(heli.gameObject.activeSelf);
            Assert.False(cc.PlayerInput.isSkillInUse);

            // Two hits take health from 3 to 1, leaving room for the heal.
            Hit(2);
            Assert.Equal(1, cc.PlayerHealth.CurrentHealth);
            Press("Button Skill 2");
            // The heal adds exactly 1, from 1 to 2, and starts the 4 s cooldown.
            Assert.Equal(2, cc.PlayerHealth.CurrentHealth);
            Assert.Equal("4", cc.ListTxtCDSkill[2].text);

            var rush = Object.FindObjectOfType<CaptainRush>();
            foe = Foe(Hero.position.x + 3);
            float x = Hero.position.x;
            Press("Button Skill 3");
            Engine.Step();
            // One frame into the rush the hero is already unhittable.
            Assert.False(cc.PlayerHealth.CanBeHit);
            Run(0.4f);
            Assert.True(Hero.position.x - x > 6);
            Assert.True(cc.PlayerHealth.CanBeHit);
            Assert.Equal(0, foe.CurrentHealth);
            // The rush also works on stacks; one press leaves 1.
            Assert.Equal(1, rush.CurrentStack);
        }

        /// <summary>
        /// Hero 5's skills change the gun's FireType until they end: a rocket that hits a foe off
        /// the hero's line, a storm of 8 bullets that kills at least two of three foes, and a star
        /// rocket whose pool ends up holding 8 fragments.
        /// </summary>
        [Fact]
        public void TheGunnerShootsAHomingRocketABulletStormAndAStarRocketThatBurstsIntoFragments()
        {
            var cc = StartRun(5);
            // IsType also returns the attack cast to Hero6BaseAttack, so FireType can be read.
            var gun = Assert.IsType<Hero6BaseAttack>(cc.PlayerBaseAttack);
            var foe = Foe(Hero.position.x + 5);
            Press("Button Attack");
            ClipDamage();
            Run(0.25f);
            Assert.Equal(0, foe.CurrentHealth);
            cc.StickmanController.FinishAttackAnimation();
            // The dead foe is switched off so it takes no part in the later checks.
            foe.gameObject.SetActive(false);
            Run(0.3f);

            var rocket = Object.FindObjectOfType<Hero6Rocket>();
            Press("Button Skill 1");
            // Skill 1 only switches the fire type; the shot itself comes from the attack press
            // that follows.
            Assert.Equal(Hero6BaseAttack.rocketFire, gun.FireType);
            foe = Foe(Hero.position.x + 4, 2);
            Press("Button Attack");
            ClipDamage();
            var rockets = Host.Get<List<GameObject>>(rocket, "projectilePool");
            // Single both checks that the pool holds exactly one rocket and returns it, so its
            // activeSelf can be asserted.
            Assert.True(Assert.Single(rockets).activeSelf);
            Run(0.6f);
            Assert.Equal(0, foe.CurrentHealth);
            cc.StickmanController.FinishAttackAnimation();
            Run(1.6f);
            // About 2.2 s after the press the 2 s duration is over and the fire type is normal
            // again.
            Assert.Equal(Hero6BaseAttack.normalFire, gun.FireType);

            var storm = Object.FindObjectOfType<Hero6BulletStorm>();
            Run(2.1f);
            Press("Button Skill 2");
            Assert.Equal(Hero6BaseAttack.stormFire, gun.FireType);
            // Three foes 4 units ahead, with second Foe arguments of 0, 2.5 and 5.
            var foes = Enumerable.Range(0, 3).Select(i => Foe(Hero.position.x + 4, 2.5f * i)).ToList();
            Press("Button Attack");
            ClipDamage();
            // A single storm attack puts 8 bullets in use at once.
            Assert.Equal(8, Host.Get<List<Gameplay.Projectile.Projectile>>(storm, "bulletPool").Count(b => b.IsActive()));
            Run(0.3f);
            // Two deaths out of three are enough for the test.
            Assert.True(foes.Count(f => f.CurrentHealth == 0) >= 2);
            foes.ForEach(f => f.gameObject.SetActive(false));
            cc.StickmanController.FinishAttackAnimation();
            Run(2);
            Assert.Equal(Hero6BaseAttack.normalFire, gun.FireType);

            var star = Object.FindObjectOfType<Hero6StarRocketSkill>();
            Run(2.1f);
            foe = Foe(Hero.position.x + 5);
            Press("Button Skill 3");
            Assert.Equal(1, star.CurrentStack);
            // The rocket launch and the end of the attack, both clip-driven, are called directly
            // on the skill.
            star.FireStarRocket();
            star.FinishAttackAnimation();
            Run(0.4f);
            Assert.Equal(0, foe.CurrentHealth);
            // The fragment pool holds 8 entries after the burst.
            Assert.Equal(8, Host.Get<List<StarRocketFragment>>(star, "fragmentPool").Count);
            Assert.Equal(3, cc.PlayerHealth.CurrentHealth);
        }

        /// <summary>
        /// Hero 3's skills: sonic waves fired while a music effect is shown, a flight of 2 s during
        /// which the hero cannot be hit and is out of player control, and a shield cast on the
        /// ground that kills a foe next to the hero.
        /// </summary>
        [Fact]
        public void TheMusicHerosSonicWavesCrescendoFlightAndAriaShieldDoTheirWork()
        {
            var cc = StartRun(3);
            var sonic = Object.FindObjectOfType<SonicWaveSkill>();
            var waves = Host.Get<List<MultiSwordBullet>>(sonic, "sonicWavePool");
            var foe = Foe(Hero.position.x + 6);
            Press("Button Skill 1");
            Assert.True(Host.Get<GameObject>(sonic, "fxMusic").activeSelf);
            Press("Button Attack");
            // FireSonicWave is the clip's firing call; one call leaves exactly one wave active.
            sonic.FireSonicWave();
            Assert.Single(waves, wave => wave.IsObjectActive());
            Run(0.3f);
            Assert.Equal(0, foe.CurrentHealth);
            sonic.FireSonicWave();
            sonic.FireSonicWave();
            // After three calls in all, at least 4 waves are active.
            Assert.True(waves.Count(wave => wave.IsObjectActive()) >= 4);
            cc.StickmanController.FinishAttackAnimation();
            Run(2);
            Assert.False(Host.Get<GameObject>(sonic, "fxMusic").activeSelf);
            Assert.False(cc.PlayerInput.isSkillInUse);

            var crescendo = Object.FindObjectOfType<CrescendoSkill>();
            Press("Button Skill 2");
            Assert.False(cc.PlayerHealth.CanBeHit);
            // The flight takes control from the stickman: its state is StickmanNoneState and
            // damage is off.
            Assert.IsType<StickmanNoneState>(cc.StickmanController.CurrentState);
            Run(1.2f);
            // 1.2 s in, the hero's y is 0 to one decimal place, while the flight's weapon is out.
            Assert.Equal(0, Hero.position.y, 1);
            Assert.True(Host.Get<Transform>(crescendo, "weapon").gameObject.activeSelf);
            Run(2);
            // 3.2 s after the press the hero can be hit again.
            Assert.True(cc.PlayerHealth.CanBeHit);

            var aria = Object.FindObjectOfType<AriaOfPersistenceSkill>();
            Run(2);
            // The shield is cast only once the hero is on the ground.
            StepUntil(() => cc.PlayerMovement.isGrounded);
            foe = Foe(Hero.position.x + 1.5f);
            Press("Button Skill 3");
            Engine.Step();
            Assert.True(Host.Get<GameObject>(aria, "shieldEffect").activeSelf);
            Assert.False(cc.PlayerHealth.CanBeHit);
            Run(0.1f);
            Assert.Equal(0, foe.CurrentHealth);
            Run(2);
            // 2.1 s after the press the shield is gone and damage is back on.
            Assert.False(Host.Get<GameObject>(aria, "shieldEffect").activeSelf);
            Assert.True(cc.PlayerHealth.CanBeHit);
            Assert.Equal(3, cc.PlayerHealth.CurrentHealth);
        }

        /// <summary>
        /// Hero 8's dragons, two shadow clones and meteors each kill at least one of the foes
        /// placed ahead, and each skill is over by the time stated in its checks. The hero has 20
        /// health so that surviving foes cannot end the run.
        /// </summary>
        [Fact]
        public void TheDragonHerosDragonsShadowClonesAndMeteorsStrikeTheFoesAhead()
        {
            // The foes that outlive the skills strike back, so the hero has the health to outlast them.
            var cc = StartRun(8, health: 20);
            // The first dragon is reached by its field name; it is inactive before the press.
            var dragon = Host.Get<DragonController>(Object.FindObjectOfType<DragonDanceSkill>(), "dragon1");
            Assert.False(dragon.gameObject.activeSelf);
            Press("Button Skill 1");
            Engine.Step();
            Assert.True(dragon.gameObject.activeSelf);
            // Six foes start 2 units behind the camera's x, 2.5 apart, with second Foe arguments
            // cycling 0, 1, 2.
            var foes = Enumerable.Range(0, 6).Select(i => Foe(ComponentCacher.CameraTrans.position.x - 2 + 2.5f * i, i % 3)).ToList();
            Run(2);
            Assert.Contains(foes, foe => foe.CurrentHealth == 0);
            Run(3);
            // 5 s after the press the dragon is gone and the skill is no longer in use.
            Assert.False(dragon.gameObject.activeSelf);
            Assert.False(cc.PlayerInput.isSkillInUse);

            var shadow = Object.FindObjectOfType<ShadowSkill>();
            foes = new List<Stat> { Foe(Hero.position.x + 5), Foe(Hero.position.x + 8) };
            Press("Button Skill 2");
            Run(0.4f);
            // Exactly two clones are active 0.4 s after the press, and by then both foes are dead.
            var clones = Host.Get<List<TheShadowController>>(shadow, "clonePool").Where(clone => clone.IsActive()).ToList();
            Assert.Equal(2, clones.Count);
            Assert.All(foes, foe => Assert.True(foe.CurrentHealth == 0));
            // The clones are put away by hand before the skill's end is checked.
            clones.ForEach(clone => clone.DeactiveClone());
            Run(2);
            Assert.False(cc.PlayerInput.isSkillInUse);

            var meteor = Object.FindObjectOfType<MeteorSkill>();
            Run(0.5f);
            // Ten foes are set 2 units apart from the camera's x, so the meteors can hit some of
            // them.
            foes = Enumerable.Range(0, 10).Select(i => Foe(ComponentCacher.CameraTrans.position.x + 2 * i)).ToList();
            Press("Button Skill 3");
            Run(0.5f);
            var meteors = Host.Get<List<Transform>>(meteor, "listMeteor");
            Assert.Contains(meteors, m => m.gameObject.activeSelf);
            Run(1.5f);
            Assert.Contains(foes, foe => foe.CurrentHealth == 0);
            Run(1.5f);
            Assert.False(cc.PlayerInput.isSkillInUse);
            // 3.5 s after the press every meteor is inactive again.
            Assert.All(meteors, m => Assert.False(m.gameObject.activeSelf));
        }

        /// <summary>
        /// Hero 6 hovers with a gravity scale of 0 during his combo, which kills a near foe by
        /// MakeDamage and a far foe by the X projectile. The screen slash kills a foe and makes the
        /// hero unhittable until it ends; the tornado works on 2 stacks that refill after the
        /// cooldown.
        /// </summary>
        [Fact]
        public void IchigoHoversForHisComboXSlashesTheScreenAndSendsTornadoes()
        {
            var cc = StartRun(6);
            var combo = Object.FindObjectOfType<IchigoComboX>();
            var body = Hero.GetComponent<Rigidbody2D>();
            // The foe 1.5 ahead is in melee reach; the one 6 ahead can only be reached by the
            // projectile.
            Stat near = Foe(Hero.position.x + 1.5f), far = Foe(Hero.position.x + 6);
            Press("Button Skill 1");
            Assert.IsType<StickmanNoneState>(cc.StickmanController.CurrentState);
            Assert.Equal(0, body.gravityScale);
            // The combo's clip calls are made by hand, in clip order: damage, projectile, then
            // finish.
            combo.MakeDamage();
            Run(0.05f);
            Assert.Equal(0, near.CurrentHealth);
            combo.LaunchProjectTileX();
            Run(0.3f);
            Assert.Equal(0, far.CurrentHealth);
            combo.FinishCastingSkill();
            // Finishing the cast gives the hero back its state, its gravity and the "4" cooldown.
            Assert.IsNotType<StickmanNoneState>(cc.StickmanController.CurrentState);
            Assert.True(body.gravityScale > 0);
            Assert.False(cc.PlayerInput.isSkillInUse);
            Assert.Equal("4", cc.ListTxtCDSkill[1].text);

            var slash = Object.FindObjectOfType<IchigoSlash>();
            var slasher = Host.Get<GameObject>(slash, "slasher");
            var foe = Foe(ComponentCacher.CameraTrans.position.x + 3);
            Press("Button Skill 2");
            Run(0.05f);
            Assert.True(slasher.activeSelf && !cc.PlayerHealth.CanBeHit);
            Assert.Equal(0, foe.CurrentHealth);
            slash.FinishCastingSkill();
            // FinishCastingSkill hides the slasher and makes the hero hittable again at once, with
            // no frame stepped.
            Assert.True(!slasher.activeSelf && cc.PlayerHealth.CanBeHit);

            var tornado = Object.FindObjectOfType<IchigoTornado>();
            foe = Foe(Hero.position.x + 4);
            Press("Button Skill 3");
            Run(0.3f);
            Assert.Equal(0, foe.CurrentHealth);
            Press("Button Skill 3");
            // Two presses use both stacks; 4.1 s later both have come back.
            Assert.Equal(0, tornado.CurrentStack);
            Run(4.1f);
            Assert.Equal(2, tornado.CurrentStack);
            Assert.Equal(3, cc.PlayerHealth.CurrentHealth);
        }

        /// <summary>
        /// The flying swords of hero 0's second skill fire 3 swords that kill a foe 6 ahead and are
        /// all put away after 2 s. The halo sends out at least 2 light bullets that kill a raised
        /// foe 7 ahead, then is gone 2.2 s after the press.
        /// </summary>
        [Fact]
        public void TheSwordSummonersFlyingSwordsAndHaloShootAtTheFoesAhead()
        {
            var cc = StartRun(0);
            var swords = Object.FindObjectOfType<FireMultiSwordSkill>();
            var foe = Foe(Hero.position.x + 6);
            Press("Button Skill 2");
            Press("Button Attack");
            Assert.IsType<StickmanRunAttackState>(cc.StickmanController.CurrentState);
            // The clip callback that fires the swords is called by hand.
            swords.FireSwordCallback2();
            Assert.Equal(3, swords.listMultiSwordBullet.Count(sword => sword.IsObjectActive()));
            Run(0.4f);
            Assert.Equal(0, foe.CurrentHealth);
            cc.StickmanController.FinishAttackAnimation();
            Run(2);
            // Every sword in the list is inactive once the skill is over.
            Assert.All(swords.listMultiSwordBullet, sword => Assert.False(sword.IsObjectActive()));
            Assert.False(cc.PlayerInput.isSkillInUse);

            var halo = Object.FindObjectOfType<InfinityHaloSkill>();
            var haloEffect = Host.Get<Transform>(halo, "haloEffect");
            foe = Foe(Hero.position.x + 7, 1);
            Press("Button Skill 3");
            Engine.Step();
            Assert.True(haloEffect.gameObject.activeSelf);
            Run(0.5f);
            // At least two light bullets are active 0.5 s after the halo appears.
            Assert.True(Host.Get<List<MultiSwordBullet>>(halo, "lightBulletPool").Count(light => light.IsObjectActive()) >= 2);
            Run(0.7f);
            Assert.Equal(0, foe.CurrentHealth);
            Run(1);
            Assert.False(haloEffect.gameObject.activeSelf);
            Assert.False(cc.PlayerInput.isSkillInUse);
            Assert.Equal(3, cc.PlayerHealth.CurrentHealth);
        }

        /// <summary>
        /// Hero 7's tornado hides the model while its weapon spins and kills a foe; the model
        /// returns 2.5 s later. The light shield is ended immediately by Shout, with no frame
        /// stepped.
        /// </summary>
        [Fact]
        public void TheMonsterHerosTornadoHitsAndItsShieldIsCutShortByABossSilentShout()
        {
            var cc = StartRun(7);
            var tornado = Object.FindObjectOfType<TornadoSwordSkill>();
            var model = Hero.Find("Model").gameObject;
            var foe = Foe(Hero.position.x + 3);
            Press("Button Skill 2");
            Engine.Step();
            // activeInHierarchy also counts the weapon's parents, so it is the one that shows
            // whether the weapon really takes part.
            Assert.True(tornado.dynamicWeapon.gameObject.activeInHierarchy && !model.activeSelf);
            Run(0.5f);
            Assert.Equal(0, foe.CurrentHealth);
            Run(2);
            Assert.True(!tornado.dynamicWeapon.gameObject.activeInHierarchy && model.activeSelf);
            Assert.False(cc.PlayerInput.isSkillInUse);

            var shield = Object.FindObjectOfType<LightShield>();
            Press("Button Skill 3");
            Assert.True(shield.shieldEffect.activeSelf && !cc.PlayerHealth.CanBeHit);
            Shout();
            // Right after the shout, the shield effect is off, the hero can be hit and the skill
            // has ended.
            Assert.True(!shield.shieldEffect.activeSelf && cc.PlayerHealth.CanBeHit);
            Assert.False(cc.PlayerInput.isSkillInUse);
            Assert.Equal(3, cc.PlayerHealth.CurrentHealth);
        }

        /// <summary>
        /// Entering the portal ends the falling blades and puts every blade away. Coming out of it
        /// lets the skill be used again, about 0.5 s after the first press and so well inside the 4
        /// s cooldown; the boss's end stops the skill immediately.
        /// </summary>
        [Fact]
        public void FallingBladesAreCutShortByThePortalAndTheBossEndAndReadyAgainOutOfThePortal()
        {
            var cc = StartRun(0);
            var blades = Host.Get<List<FallBlade>>(Object.FindObjectOfType<BigBladeFallSkill>(), "fallBladePool");
            Press("Button Skill 1");
            Run(0.5f);
            Assert.Contains(blades, blade => blade.gameObject.activeSelf);
            // The hero reaches the portal (the generator's call), then comes out of it.
            cc.GameStateManager.InvokeGameStateEvent(GameState.COMEINPORTAL);
            // One frame is stepped so the portal event's effects show before they are checked.
            Engine.Step();
            Assert.False(cc.PlayerInput.isSkillInUse);
            Assert.All(blades, blade => Assert.False(blade.gameObject.activeSelf));
            cc.GameStateManager.InvokeGameStateEvent(GameState.COMEOUTPORTAL);
            Press("Button Skill 1");
            Assert.True(cc.PlayerInput.isSkillInUse);
            // FINISHBOSS ends the skill with no frame stepped.
            cc.GameStateManager.InvokeGameStateEvent(GameState.FINISHBOSS);
            Assert.False(cc.PlayerInput.isSkillInUse);
        }

        // The hero reaches the portal (the generator's call) and runs through it until the generator brings it out.
        void ThroughThePortal(ComponentCacher cc)
        {
            // COMEOUTPORTAL entries already recorded in states are counted first, so the wait
            // needs a new one; on a second pass through the portal the old entry would otherwise
            // end the wait at once.
            int outs = states.Count(state => state == GameState.COMEOUTPORTAL);
            cc.GameStateManager.InvokeGameStateEvent(GameState.COMEINPORTAL);
            // StepUntil is called without a limit here, so its default applies.
            StepUntil(() => states.Count(state => state == GameState.COMEOUTPORTAL) > outs);
        }

        // The boss's shout reaches the hero (SilentShout.MakePlayerSilent raises this event).
        static void Shout() =>
            ((SilentShout.Silent)typeof(SilentShout).GetField("silentShout", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null))(3);

        /// <summary>
        /// With a duration of 20 s the falling blades are still going when the hero dies. The
        /// revive screen leaves them, their icon and their cooldown as they are; paying the revive
        /// with gold clears them all, and the skill can be used again straight away.
        /// </summary>
        [Fact]
        public void FallingBladesAreCutShortByAReviveAndReadyAgainAtOnce()
        {
            var cc = StartRun(0, duration: 20);
            var blades = Host.Get<List<FallBlade>>(Object.FindObjectOfType<BigBladeFallSkill>(), "fallBladePool");
            var icon = cc.DurationSkillManager.listIconDuration[0].skillIcon.gameObject;
            Press("Button Skill 1");
            Run(0.5f);
            // Three hits take the 3 health to 0 and end the run, which brings up the save-me
            // canvas.
            Hit(3);
            var saveMe = Canvas<CanvasSaveMe>();
            StepUntil(() => saveMe.gameObject.activeSelf);
            Assert.True(icon.activeSelf && cc.ListImgCDSkill[1].fillAmount > 0);
            Assert.Contains(blades, blade => blade.gameObject.activeSelf);
            // 5000 gold is placed in the wallet before UseSaveMe is called.
            Wallet.Gold = 5000;
            saveMe.UseSaveMe(false);
            HideClipEnds(saveMe);
            // The REBORN state must have been raised by the time the clip ends.
            Assert.Contains(GameState.REBORN, states);
            Assert.False(icon.activeSelf);
            Assert.All(blades, blade => Assert.False(blade.gameObject.activeSelf));
            // The cooldown fill is 0, so the next press is accepted, even though only a little
            // over 0.5 s of game time has passed.
            Assert.Equal(0, cc.ListImgCDSkill[1].fillAmount);
            Assert.False(cc.PlayerInput.isSkillInUse);
            Press("Button Skill 1");
            Assert.True(cc.PlayerInput.isSkillInUse && icon.activeSelf);
        }

        /// <summary>
        /// A rush cut short by the portal puts back the hero's gravity, the player input raycaster
        /// and the rush impacter. The heal, used before the portal, is ready again on the way out;
        /// its next use starts its own 4 s cooldown, which refuses a press at 1 s and accepts one
        /// after 4.1 s.
        /// </summary>
        [Fact]
        public void ARushCutShortByThePortalGivesBackGravityAndControlAndAHealRefreshedThereKeepsItsOwnCooldown()
        {
            var cc = StartRun(2);
            var body = Hero.GetComponent<Rigidbody2D>();
            float gravity = body.gravityScale;
            // Two hits take the health to 1; the heal then brings it to 2 before the rush starts.
            Hit(2);
            Press("Button Skill 2");
            Press("Button Skill 3");
            Engine.Step();
            ThroughThePortal(cc);
            Assert.Equal(gravity, body.gravityScale);
            // The raycaster that takes the UI input is on again, so the buttons respond.
            Assert.True(Host.Get<GraphicRaycaster>(cc.PlayerInput, "grapRaycaster").enabled);
            Assert.False(Host.Get<SkillImpacter>(Object.FindObjectOfType<CaptainRush>(), "impacter").gameObject.activeSelf);

            // Out of the portal the heal is ready at once; a second heal drains its own cooldown.
            Press("Button Skill 2");
            // The heal is accepted again as soon as the hero is out of the portal: health goes
            // from 2 to 3.
            Assert.Equal(3, cc.PlayerHealth.CurrentHealth);
            Hit(1);
            Run(1);
            // 1 s into a 4 s cooldown, 3 of 4 s remain, a fill of 0.75, checked with room on
            // either side.
            Assert.InRange(cc.ListImgCDSkill[2].fillAmount, 0.65f, 0.85f);
            Press("Button Skill 2");
            // The press during that cooldown does not heal, so health stays at 2 after the hit.
            Assert.Equal(2, cc.PlayerHealth.CurrentHealth);
            Run(3.1f);
            Press("Button Skill 2");
            // 4.1 s after the heal the cooldown is over and health goes back to 3.
            Assert.Equal(3, cc.PlayerHealth.CurrentHealth);
        }

        /// <summary>
        /// The portal ends the lightning dash with the mesh shown, the weapon box off and the
        /// gravity back. Spending both spark stacks afterwards starts a cooldown that is half
        /// drained 2 s later.
        /// </summary>
        [Fact]
        public void ADashCutShortByThePortalShowsTheHeroAgainAndTheSparksCooldownDrains()
        {
            var cc = StartRun(4);
            var flash = Object.FindObjectOfType<Flash>();
            var body = Hero.GetComponent<Rigidbody2D>();
            float gravity = body.gravityScale;
            Press("Button Skill 1");
            Engine.Step();
            ThroughThePortal(cc);
            Assert.True(flash.meshRenderer.enabled && !flash.boxWeapon.activeSelf);
            Assert.Equal(gravity, body.gravityScale);

            var light = Host.Get<GameObject>(Object.FindObjectOfType<FinalSparkSkill>(), "lightWeapon");
            // Each spark use is finished by hand, as in the spark test, which spends both stacks.
            for (int i = 0; i < 2; i++)
            {
                Press("Button Skill 2");
                light.SetActive(false);
                cc.StickmanController.FinishAttackAnimation();
            }
            Run(2);
            // 2 s into a 4 s cooldown, 2 of 4 s remain, a fill of about 0.5.
            Assert.InRange(cc.ListImgCDSkill[2].fillAmount, 0.4f, 0.6f);
        }

        /// <summary>
        /// The monster form cut short before it swaps in, by the portal or by a shout, leaves the
        /// model, the stickman controller, the base attack cooldown and the speed as they were. The
        /// tornado taken through the portal lets the hero attack normally afterwards.
        /// </summary>
        [Fact]
        public void TheMonsterFormTornadoAndShoutCutShortGiveBackTheHeroItsModelSpeedAndAttack()
        {
            var cc = StartRun(7);
            var monster = Object.FindObjectOfType<MonsterTransform>().transform.Find("Monster Model").gameObject;
            var attack = cc.PlayerBaseAttack;
            // The base attack's private cooldown is read at the start, to be compared after each
            // cut.
            float cooldown = Host.Get<float>(attack, "cooldown");
            // The portal is reached before the form has swapped in.
            Press("Button Skill 1");
            // 0.2 s is before the swap that the monster form test sees at 0.6 s.
            Run(0.2f);
            ThroughThePortal(cc);
            Assert.True(!monster.activeSelf && cc.StickmanController.enabled);
            Assert.Equal(cooldown, Host.Get<float>(attack, "cooldown"));

            // The tornado spins into the portal; out of it the hero attacks again.
            Press("Button Skill 2");
            Run(0.5f);
            ThroughThePortal(cc);
            Press("Button Attack");
            // The attack press reaches the stickman again and puts it in its run attack state.
            Assert.IsType<StickmanRunAttackState>(cc.StickmanController.CurrentState);
            cc.StickmanController.FinishAttackAnimation();

            // A shout before the form has swapped in leaves the hero's own attack cooldown and the stage's speed.
            float speed = cc.PlayerMovement.currentSpeed;
            Press("Button Skill 1");
            Run(0.2f);
            Shout();
            // 1.2 s after the press, beyond the 0.6 s swap time, the monster model is still
            // hidden.
            Run(1);
            Assert.False(monster.activeSelf);
            Assert.Equal(cooldown, Host.Get<float>(attack, "cooldown"));
            // Both values match those from before the press, the speed to two decimal places.
            Assert.Equal(speed, cc.PlayerMovement.currentSpeed, 2);
        }

        /// <summary>
        /// Hero 3's 1.5 s flight, cut off by the portal, leaves no weapon, gives back stickman
        /// control and has gravity above 0. The aria weapon stays off once the shield ends, and
        /// when a shout cuts the next shield short, the weapon never comes out within the 1 s
        /// limit.
        /// </summary>
        [Fact]
        public void TheMusicHerosFlightCutShortByThePortalLandsAndTheAriaWeaponStopsWithItsShield()
        {
            var cc = StartRun(3, duration: 1.5f);
            var crescendo = Object.FindObjectOfType<CrescendoSkill>();
            Press("Button Skill 2");
            Run(0.5f);
            ThroughThePortal(cc);
            Run(0.7f);
            Assert.False(Host.Get<Transform>(crescendo, "weapon").gameObject.activeSelf);
            Assert.IsNotType<StickmanNoneState>(cc.StickmanController.CurrentState);
            Assert.True(Hero.GetComponent<Rigidbody2D>().gravityScale > 0);

            // The shield ends in its weapon's strike, then a shout cuts the next shield short: the weapon stops.
            var aria = Object.FindObjectOfType<AriaOfPersistenceSkill>();
            var shield = Host.Get<GameObject>(aria, "shieldEffect");
            var weapon = Host.Get<GameObject>(aria, "dynamicWeapon");
            Press("Button Skill 3");
            // No limit is given, so steps run until the shield has ended.
            StepUntil(() => !shield.activeSelf);
            Run(1);
            Assert.False(weapon.activeSelf);
            // About 1.5 + 1 + 3 = 5.5 s have passed since the first press, more than the 4 s
            // cooldown.
            Run(3);
            Press("Button Skill 3");
            Run(0.1f);
            Shout();
            // The condition is expected never to hold, so this waits out the 1 s limit before the
            // check that follows.
            StepUntil(() => weapon.activeSelf, 1);
            Assert.False(weapon.activeSelf);
        }

        /// <summary>
        /// With the sound switched off through ToggleMuteSound(false), meteors still fall but none
        /// of their fall sounds play. The setting is switched back with true at the end of the
        /// test.
        /// </summary>
        [Fact]
        public void MeteorsFallSilentlyWhenTheSoundIsOff()
        {
            SoundManager.Instance.ToggleMuteSound(false);
            StartRun(8);
            var meteor = Object.FindObjectOfType<MeteorSkill>();
            Press("Button Skill 3");
            Run(0.5f);
            Assert.Contains(Host.Get<List<Transform>>(meteor, "listMeteor"), m => m.gameObject.activeSelf);
            // Every fall sound source in the list is checked, not only those of falling meteors.
            Assert.All(Host.Get<List<AudioSource>>(meteor, "listFallSound"), sound => Assert.False(sound.isPlaying));
            SoundManager.Instance.ToggleMuteSound(true);
        }

        // The stage-1 boss's attacks come in turn; its flash attack parks it far below the screen.
        [Fact]
        public void TheBossFadesOutBeforeItsFlashAttackParksItOffScreen()
        {
            // 20 health keeps the run going through the boss's attacks until its flash attack
            // comes.
            var cc = StartRun(0, health: 20);
            // The boss is called by hand with INVOKEBOSS.
            cc.GameStateManager.InvokeGameStateEvent(GameState.INVOKEBOSS);
            var boss = Object.FindObjectOfType<BossController>();
            // The wait ends only on an exact -100 local y, with 60 as StepUntil's limit; the next
            // line then confirms it was reached.
            StepUntil(() => boss.transform.localPosition.y == -100, 60);
            Assert.Equal(-100, boss.transform.localPosition.y);
            // The fade-out trigger must be among those recorded in boss.anim.StandInTriggers by
            // then.
            Assert.Contains(HashAnim.fadeOutHashAnim, boss.anim.StandInTriggers);
        }
    }
}
