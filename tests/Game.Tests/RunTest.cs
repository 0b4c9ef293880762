using System;
using System.Collections.Generic;
using System.Linq;
using Common.Pooling;
using Example;
using Gameplay;
using Gameplay.Character;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using static ScriptableObjectData;

namespace Game.Tests
{
    // The tests played in "Gameplay": a run as the menu hands it over, its controls and a foe's blows.
    public abstract class RunTest : GameTest
    {
        protected readonly List<GameState> states = new List<GameState>();

        protected static ComponentCacher Scene => ComponentCacher.Instance;
        protected static Transform Hero => ComponentCacher.PlayerTrans;

        // The run's data (no bonuses; setup adds to it), then the scene's first seconds. A held generator lays
        // nothing, so the foes and coins are the test's own.
        protected ComponentCacher StartRun(int heroId = 0, int health = 3, bool hold = false, float seconds = 1.1f, Action setup = null)
        {
            GameplayConstructor.ClearData();
            GameplayConstructor.HeroID = heroId;
            MainCharacterData.ResetData();
            MainCharacterData.Health = health;
            setup?.Invoke();
            SceneManager.LoadScene("Gameplay");
            if (hold) Scene.StuffGenerater.generatorPaused = true;
            GameStateManager.gameStateChanged -= states.Add;
            GameStateManager.gameStateChanged += states.Add;
            Run(seconds);
            return Scene;
        }

        // The test's own listener leaves with the test, as the scene's listeners leave with their objects.
        public override void Dispose()
        {
            GameStateManager.gameStateChanged -= states.Add;
            base.Dispose();
        }

        protected static void Press(string button) =>
            GameObject.Find("Canvas Controller/" + button).GetComponent<EventTrigger>().StandInFire(EventTriggerType.PointerDown);

        protected static T Canvas<T>() where T : GameplayCanvas => Scene.CanvasController.listCanvas.OfType<T>().Single();

        protected static ObjectPoolItem Enemy(int id) => Host.Get<List<ObjectPoolItem>>(Scene.StuffGenerater, "listEnemy")[id];

        // A copy from the generator's pool at x, on the ground unless raised, as the run spawns it.
        protected static GameObject Spawn(ObjectPoolItem item, float x, float rise = 0)
        {
            var go = ObjectPooler.Instance.GetPooledObject(item);
            go.transform.position = new Vector3(x, Ground.groundHeight + rise, 0);
            go.SetActive(true);
            return go;
        }

        // An "Enemy 0" at x, on the ground unless raised.
        protected static Stat Foe(float x, float rise = 0) => Spawn(Enemy(0), x, rise).GetComponent<Stat>();

        // The hero's attack clip reaches its blade: every damage event the skills hooked on the model.
        protected static void ClipDamage()
        {
            foreach (var e in Hero.Find("Model").GetComponent<AnimationEventTrigger>().makeDamageEvents.ToList()) e.Invoke();
        }

        protected static void StepUntil(Func<bool> done, float seconds = 10)
        {
            for (int i = 0; i < seconds * 60 && !done(); i++) Engine.Step();
        }

        // An enemy's blade lands (its attack clip's event), as often as asked.
        protected static void Hit(int times)
        {
            var blade = new GameObject("Enemy Blade").AddComponent<EnemyAttacker>();
            for (int i = 0; i < times; i++) blade.MakeDamage();
        }

        // The save-me hide clip ends: its event, then the overlay is off; a revive's clip then calls its two events.
        protected static void HideClipEnds(CanvasSaveMe saveMe)
        {
            saveMe.OnFinishHidingCanvas();
            saveMe.gameObject.SetActive(false);
            if (!Scene.StickmanController.enabled)
            {
                Scene.StickmanController.ExploseOnReborn();
                Scene.StickmanController.MoveOnReborn();
            }
        }
    }
}
