/*
 * Keeps the run's score. Player x, sampled every second physics step after START, gives the
 * distance, and coin bonuses add killing points. Setting either one recomputes TotalScore, which
 * also updates the on-screen label. Enemy kills are counted through an event. On destroy, the
 * component reports kills and distance to daily quests and merges them into the persistent
 * statistics before resetting.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Gameplay
{
    public class PlayerScoreManager : MonoBehaviour
    {
        [SerializeField] private int score;
        [SerializeField] private int distanceRun;
        [SerializeField] private int killingPoint;
        private int enemyKilled;
        private Transform playerTrans;
        [HideInInspector] public Text textPoint;
        public static Vector3 textMeshPosition;
        IEnumerator coroutineMetCounter;
        /// <summary>
        /// Because this is static, it keeps its value across scenes until Start sets it for the
        /// current mode.
        /// </summary>
        public static int runtimeScoreBonusFactor = 1;
        private GameplayStatistics gameplayStatistics;
        private TextMeshManager textMeshManager;

        private void Awake()
        {
            BonusStuffGameplay.plusTheBonus += PlusBonusCallback;
            EnemyController.enemyKilled += EnemyKilledCallback;
            // Finds the label by its full hierarchy path, so renaming any object on that path
            // breaks the lookup.
            textPoint = GameObject.Find("Canvas Non GR/Image Point Icon/Text Point Archieved").GetComponent<Text>();
            if (textPoint == null)
            {
                Debug.LogError("Text Point not found!");
            }

            playerTrans = FindObjectOfType<PlayerMovement>().transform;
            GameStateManager.gameStateChanged += GameStateCallback;

            gameplayStatistics = ComponentCacher.Instance.GameplayStatistics;
            textMeshManager = ComponentCacher.Instance.TextMeshManager;
        }

        private void Start()
        {
            // HARD doubles both coin points and distance points. Any mode not listed keeps the
            // previous static value.
            switch (ScriptableObjectData.GameplayConstructor.GameMode)
            {
                case GameMode.NORMAL:
                    runtimeScoreBonusFactor = 1;
                    break;
                case GameMode.HARD:
                    runtimeScoreBonusFactor = 2;
                    break;
                case GameMode.TRYCHARACTER:
                case GameMode.TEST:
                    runtimeScoreBonusFactor = 1;
                    break;
            }
        }

        private void PlusBonusCallback(BonusUnit unit, Vector3 position)
        {
            switch (unit.bonusThing)
            {
                case BonusStuff.COIN:
                    // For example, a coin worth 5 in HARD adds 10 killing points, and the text
                    // appears 1.5 to 2 units above the pickup.
                    var totalScore = unit.bonusValue * runtimeScoreBonusFactor;
                    KillingPoint += totalScore;
                    textMeshManager.ShowPointTextMesh(totalScore, new Vector3(position.x, position.y + Random.Range(1.5f, 2f), 0));
                    break;
            }
        }

        private void EnemyKilledCallback()
        {
            enemyKilled++;
        }

        private void GameStateCallback(GameState state)
        {
            switch (state)
            {
                case GameState.START:
                    // The coroutine is kept in a field so the LOSE case can stop that exact
                    // instance.
                    coroutineMetCounter = MetterCounter();
                    StartCoroutine(coroutineMetCounter);
                    break;

                case GameState.LOSE:
                    StopCoroutine(coroutineMetCounter);
                    break;
            }
        }

        private IEnumerator MetterCounter()
        {
            while (true)
            {
                // Truncates x to whole units, and each assignment recomputes TotalScore and the
                // label. The two waits below sample every second physics step.
                DistanceRun = (int)playerTrans.position.x;
                yield return new WaitForFixedUpdate();
                yield return new WaitForFixedUpdate();
            }
        }

        public void PlayerScoreStatistics()
        {
            // Try-character runs leave the statistics untouched, and their points are not reset
            // here.
            if(ScriptableObjectData.GameplayConstructor.GameMode == GameMode.TRYCHARACTER)
                return;

            if (distanceRun > gameplayStatistics.DistanceRunAGame)
                gameplayStatistics.DistanceRunAGame = distanceRun;
            
            gameplayStatistics.TotalDistanceRun += distanceRun;
            gameplayStatistics.TotalEnemyKilled += enemyKilled;
            if (enemyKilled > gameplayStatistics.EnemyKilledAGame)
                gameplayStatistics.EnemyKilledAGame = enemyKilled;
            
            if (TotalScore > gameplayStatistics.HighScore)
            {
                gameplayStatistics.HighScore = TotalScore;
            }
            // The points are cleared after being recorded, which also sets the label to 0.
            // enemyKilled is not cleared.
            ResetPoint();
        }

        private void ResetPoint()
        {
            distanceRun = 0;
            killingPoint = 0;
            TotalScore = 0;
        }

        public int TotalScore
        {
            set
            {
                score = value;
                textPoint.text = score.ToString();
            }

            get => score;
        }

        public int KillingPoint
        {
            set
            {
                killingPoint = value;
                // For example, 10 killing points, a distance of 50 and a factor of 2 give 10 + 50
                // × 97 × 2 = 9710.
                TotalScore = killingPoint + distanceRun * 97 * runtimeScoreBonusFactor;
            }

            get => killingPoint;
        }

        public int DistanceRun
        {
            set
            {
                distanceRun = value;
                TotalScore = killingPoint + distanceRun * 97 * runtimeScoreBonusFactor;
            }
            get => distanceRun;
        }

        private void OnDestroy()
        {
            BonusStuffGameplay.plusTheBonus -= PlusBonusCallback;
            EnemyController.enemyKilled -= EnemyKilledCallback;
            GameStateManager.gameStateChanged -= GameStateCallback;
            // The daily quests must be reported before PlayerScoreStatistics, because that call
            // resets distanceRun to 0.
            GameInit.Instance.DailyQuestManager.ReportData(EDailyQuest.KILLADAY, enemyKilled);
            GameInit.Instance.DailyQuestManager.ReportData(EDailyQuest.KILLAGAME, enemyKilled);
            GameInit.Instance.DailyQuestManager.ReportData(EDailyQuest.RUNAGAME, distanceRun);
            PlayerScoreStatistics();
        }
    }
}
