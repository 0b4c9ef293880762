/*
 * Loads the stage definition for the current game mode and stage number, then drives progress
 * through it. It counts passed grounds against each sub-stage's length. It copies that sub-stage's
 * enemy, sword-trap and javelin settings, and fires javelin traps at configured ground counts. At
 * the end of the last sub-stage it summons the boss, or in trial mode ends the run. Game state
 * events tie it together: START or COMEOUTPORTAL sizes the stage once and starts the mini road.
 * SWITCHSTAGE records the high stage and loads the next stage. COMEINPORTAL logs the level.
 * GroundPassed is the per-ground entry point that advances everything.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

namespace Gameplay
{
    public class StageManager : MonoBehaviour
    {
        [SerializeField]
        private int currentStageData = 1;
        public StageData stageData;
        [HideInInspector]
        public int currentSubStage;
        [HideInInspector]
        public int numberOfBoss;

        // Stage Passed
        [HideInInspector]
        public int totalGroundStage;
        [HideInInspector]
        public int numberOfGroundPassed;
        [HideInInspector]
        private int groundPassedInCurrentSubStage;
        [HideInInspector]
        private int groundMustPass;

        // May Say
        [HideInInspector]
        public RangeValue enemyRangeValue = new RangeValue();
        [HideInInspector]
        public RangeValue swordTrapRangeValue = new RangeValue();
        [HideInInspector]
        public List<RangeValue> javelinTrapTrigger = new List<RangeValue>();
        [HideInInspector]
        public RangeValue theNextJavelinTrap = new RangeValue();
        private int totalJavelinInSubStage;
        private int currentJavelin;



        // Tham chieu
        private GameStateManager gameStateManager;
        private MiniVirtualRoad miniVirtualRoad;
        private JavelinTrigger javelinTrigger;

        /// <summary>
        /// Ensures the boss is summoned only once per stage. LoadStageData resets it.
        /// </summary>
        private bool hasBoss = false;

        public int CurrentStageData
        {
            get { return currentStageData; }
        }

        /// <summary>
        /// Guards the one-time stage sizing at START or COMEOUTPORTAL. LoadStageData clears it, so
        /// the next stage gets sized again.
        /// </summary>
        private bool gotStageData = false;

        public UnityEvent clearStageEvent;


        /// <summary>
        /// Stage data is loaded before subscribing, so numberOfBoss and stageData are ready before
        /// any state event arrives.
        /// </summary>
        private void Awake()
        {
            LoadStageData();

            GameStateManager.gameStateChanged += GameStateCallback;
        }

        private void OnDestroy()
        {
            GameStateManager.gameStateChanged -= GameStateCallback;
        }

        private IEnumerator Start()
        {
            // Components come from ComponentCacher in Start. Callbacks that use gameStateManager
            // or miniVirtualRoad therefore depend on Start having run.
            CacheComponent();

            if (ScriptableObjectData.GameplayConstructor.GameMode == GameMode.TEST)
            {
                yield return new WaitForSeconds(1);
                // Test mode applies the stage's speed-up after a one-second wait.
                gameStateManager.InvokeSpeedyEvent(stageData.speedUp);
            }
        }

        private void LoadStageData()
        {
            switch (ScriptableObjectData.GameplayConstructor.GameMode)
            {
                case GameMode.NORMAL:
                    // Example: stage 3 in normal mode loads "Game Data/Offical Stage
                    // Data/Normal/Stage 3". If that asset is missing, the number drops by one and
                    // the previous stage loads instead. Past the last stage, the last stage
                    // therefore repeats.
                    stageData = (StageData)Resources.Load("Game Data/Offical Stage Data/Normal/Stage " + currentStageData);
                    if (stageData == null)
                    {
                        currentStageData--;
                        stageData = (StageData)Resources.Load("Game Data/Offical Stage Data/Normal/Stage " + currentStageData);
                    }
                    break;
                case GameMode.HARD:
                    stageData = (StageData)Resources.Load("Game Data/Offical Stage Data/Hard/Stage " + currentStageData);
                    if (stageData == null)
                    {
                        currentStageData--;
                        stageData = (StageData)Resources.Load("Game Data/Offical Stage Data/Hard/Stage " + currentStageData);
                    }
                    break;
                // Trial mode always loads the single trial stage, whatever the stage number.
                case GameMode.TRYCHARACTER:
                    stageData = (StageData)Resources.Load("Game Data/Stage trial");
                    break;
                case GameMode.TEST:
                    // Test mode has no fallback. A missing test stage leaves stageData null.
                    stageData = (StageData)Resources.Load("Game Data/Testing Stage Data/Stage " + currentStageData + " Test");
                    break;
                default:
                    break;
            }

            // The per-stage counters and flags start over for the newly loaded stage.
            numberOfGroundPassed = 0;
            currentSubStage = 0;
            hasBoss = false;
            gotStageData = false;

            numberOfBoss = stageData.listBossID.Count;
        }

        private void GetLengthStage()
        {
            totalGroundStage = 0;
            for (int i = 0; i < stageData.listSubStage.Count; i++)
            {
                // Example: sub-stages of 5, 8 and 6 grounds give 19.
                totalGroundStage += stageData.listSubStage[i].lengthOfSubStage;
            }
        }

        private void GetSubStageData()
        {
            // Copies the current sub-stage's settings and restarts its ground counters. Settings
            // other code reads, such as enemyRangeValue, change as soon as a sub-stage begins.
            groundMustPass = stageData.listSubStage[currentSubStage].lengthOfSubStage;
            groundPassedInCurrentSubStage = 0;

            enemyRangeValue = stageData.listSubStage[currentSubStage].enemyRange;
            swordTrapRangeValue = stageData.listSubStage[currentSubStage].swordTrapRange;
            javelinTrapTrigger = stageData.listSubStage[currentSubStage].listJavelinTrigger;
            totalJavelinInSubStage = javelinTrapTrigger.Count;

            // currentJavelin is only reset when there are triggers. With an empty list,
            // JavelinTrapChecker never reads it.
            if (totalJavelinInSubStage > 0)
                currentJavelin = 0;
        }

        private void GameStateCallback(GameState state)
        {
            switch (state)
            {
                case GameState.START:
                    if (!gotStageData)
                    {
                        GetLengthStage();
                        GetSubStageData();
                        // One ground more than the stage total is passed. Example: 19 grounds
                        // become 20, which MiniVirtualRoad maps to 380 world units.
                        miniVirtualRoad.DoMove(totalGroundStage + 1);
                        gotStageData = true;
                    }
                    break;
                case GameState.SWITCHSTAGE:
                    // The high stage is recorded before the increment, so it stores the stage just
                    // finished.
                    if (currentStageData > GameInit.Instance.GameDataManager.GameStatistics.HighStage)
                        GameInit.Instance.GameDataManager.GameStatistics.HighStage = currentStageData;
                    currentStageData = currentStageData + 1;
                    LoadStageData();
                    break;
                case GameState.COMEOUTPORTAL:
                    if (!gotStageData)
                    {
                        GetLengthStage();
                        GetSubStageData();
                        miniVirtualRoad.DoMove(totalGroundStage + 1);
                        gotStageData = true;

                        // Only entering through a portal applies the stage speed-up with the extra
                        // true argument. A plain START does not.
                        gameStateManager.InvokeSpeedyEvent(stageData.speedUp, true);

                    }
                    break;
                case GameState.COMEINPORTAL:
                    AnalyticsManager.LogLevelArchieved(currentStageData);
                    break;
            }
        }

        private void CacheComponent()
        {
            gameStateManager = ComponentCacher.Instance.GameStateManager;
            javelinTrigger = ComponentCacher.Instance.JavelinTrigger;
            miniVirtualRoad = ComponentCacher.Instance.VirtualRoad;
        }

        public void GroundPassed()
        {
            // numberOfGroundPassed counts across the whole stage. groundMustPass never drops below
            // 0, so once a sub-stage is done it stays 0, and every further ground re-enters the
            // end-of-sub-stage branch.
            numberOfGroundPassed += 1;
            if (groundMustPass > 0)
                groundMustPass--;
            groundPassedInCurrentSubStage++;

            JavelinTrapChecker();
            
            // Example: sub-stages of 5 and 8. After ground 5, sub-stage 1 begins with 8 to pass.
            // After ground 13, the last sub-stage is done and the boss is summoned.
            if (groundMustPass == 0)
            {
                if (currentSubStage >= stageData.listSubStage.Count - 1)
                {
                    // In trial mode, finishing the last sub-stage ends the run instead of
                    // summoning a boss.
                    if (ScriptableObjectData.GameplayConstructor.GameMode == GameMode.TRYCHARACTER)
                    {
                        StartCoroutine(FinishTrialStage());
                        return;
                    }

                    // The boss is summoned once. Resetting the counters lets the last sub-stage's
                    // javelin pattern replay from its first trigger while the boss is active.
                    if (!hasBoss)
                    {
                        gameStateManager.InvokeGameStateEvent(GameState.INVOKEBOSS);
                        hasBoss = true;
                        // Sau trung bosss
                        groundPassedInCurrentSubStage = 0;
                        currentJavelin = 0;
                    }
                }
                else
                {
                    currentSubStage++;
                    GetSubStageData();
                }
            }
        }

        private void JavelinTrapChecker()
        {
            if (totalJavelinInSubStage > 0)
            {
                // Triggers are checked one at a time in list order and need an exact match. They
                // must be in ascending fromValue order, because an entry whose value is already
                // passed blocks every entry after it.
                if (groundPassedInCurrentSubStage == javelinTrapTrigger[currentJavelin].fromValue)
                {
                    StartCoroutine(javelinTrigger.TriggerJavelin(javelinTrapTrigger[currentJavelin].toValue));
                    // The index stops at the last entry, so outside the boss phase each trigger
                    // fires at most once per sub-stage.
                    if (currentJavelin < totalJavelinInSubStage - 1)
                        currentJavelin++;
                    // During the boss, reaching the last index resets both counters. Example:
                    // triggers at 2, 4 and 6 fire at 2, fire at 4 and then reset, so the cycle
                    // repeats every 4 grounds and 6 is not reached.
                    if (hasBoss && currentJavelin == totalJavelinInSubStage - 1)
                    {
                        currentJavelin = 0;
                        groundPassedInCurrentSubStage = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Announces CLEARSTAGE. Only trial mode then schedules the return to the main menu, by
        /// method name, after 3 seconds.
        /// </summary>
        private void ClearStage()
        {
            gameStateManager.InvokeGameStateEvent(GameState.CLEARSTAGE);
            switch (ScriptableObjectData.GameplayConstructor.GameMode)
            {
                case GameMode.NORMAL:
                    break;
                case GameMode.HARD:
                    break;
                case GameMode.TRYCHARACTER:
                    Invoke("ReturnToMainMenu", 3f);
                    break;
                case GameMode.TEST:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Ends a trial run. It pauses object generation, waits 3 seconds, announces CLEARSTAGE and
        /// raises clearStageEvent. After 2 more seconds it shows the loading cover, which calls
        /// ReturnToMainMenu.
        /// </summary>
        IEnumerator FinishTrialStage()
        {
            ComponentCacher.Instance.StuffGenerater.generatorPaused = true;   
            yield return new WaitForSeconds(3);
            gameStateManager.InvokeGameStateEvent(GameState.CLEARSTAGE);
            clearStageEvent.Invoke();
            yield return new WaitForSeconds(2);
            ScreenCover.ShowLoading(ReturnToMainMenu);
        }

        private void ReturnToMainMenu()
        {
            
            // Loads the scene named "Main" in single mode, which unloads the gameplay scene.
            SceneManager.LoadScene("Main");
        }
    }
}
