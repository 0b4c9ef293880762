using System.Collections;
using System.Collections.Generic;
using Common.Pooling;
using UnityEngine;

namespace Gameplay
{
    /// <summary>
    /// Fills each ground recycled ahead of the camera by the current sub-stage: a platform, a
    /// gold group and at most one pickup (rates are percent chances per ground), and enemies and
    /// sword traps in the stage's count ranges (none while a boss is on). It counts the grounds
    /// for the stage, brings in the stage's bosses, and once the last one falls opens the portal
    /// that leads to the next stage.
    /// </summary>
    public class StuffGenerator : MonoBehaviour
    {
        [HideInInspector] public bool generatorPaused;

        [SerializeField] private GoldGenerator goldGenerator;
        [SerializeField] private HighGroundManager highGroundManager;
        /// <summary>Enemies by EnemyUnitRate.enemyID.</summary>
        [SerializeField] private List<ObjectPoolItem> listEnemy = new List<ObjectPoolItem>();
        [SerializeField] private ObjectPoolItem swordTrap;
        /// <summary>
        /// Pickups in the order of their rates: magnet, plus health, stamina, dual gold, pack gold,
        /// headstone, dog bone, hotdog, fire tail, ice stone.
        /// </summary>
        [SerializeField] private List<ObjectPoolItem> listItem = new List<ObjectPoolItem>();
        /// <summary>Inactive bosses by the ids in StageData.listBossID; each comes as a copy.</summary>
        [SerializeField] private List<GameObject> listBoss = new List<GameObject>();
        [SerializeField] private ParticleSystem bossExploseEffect;
        [SerializeField] private ParticleSystem bossClearEffect;
        [SerializeField] private Transform portal;
        [SerializeField] private float portalOffsetX = 15f;
        [SerializeField] private float timeInPortal = 3f;
        [SerializeField] private float delayNextBoss = 2f;

        private StageManager stageManager;
        private GameStateManager gameStateManager;
        private bool isGenerating;
        private bool isBossOn;
        private bool isPortalOpen;

        private void Awake()
        {
            GameStateManager.gameStateChanged += GameStateCallback;
        }

        private void Start()
        {
            stageManager = ComponentCacher.Instance.StageManager;
            gameStateManager = ComponentCacher.Instance.GameStateManager;
        }

        private void OnDestroy()
        {
            GameStateManager.gameStateChanged -= GameStateCallback;
        }

        private void Update()
        {
            if (isPortalOpen && ComponentCacher.PlayerTrans.position.x >= portal.position.x)
            {
                isPortalOpen = false;
                gameStateManager.InvokeGameStateEvent(GameState.COMEINPORTAL);
            }
        }

        private void GameStateCallback(GameState state)
        {
            switch (state)
            {
                case GameState.START:
                    isGenerating = true;
                    break;
                case GameState.INVOKEBOSS:
                    isBossOn = true;
                    BringInBoss();
                    break;
                case GameState.KILLEDBOSS:
                    stageManager.numberOfBoss--;
                    break;
                case GameState.BOSSEXPLOSE:
                    if (stageManager.numberOfBoss > 0) StartCoroutine(BringInNextBoss());
                    break;
                case GameState.COMEINPORTAL:
                    isGenerating = false;
                    break;
                case GameState.SWITCHSTAGE:
                    StartCoroutine(PassThroughPortal());
                    break;
                case GameState.COMEOUTPORTAL:
                    isGenerating = true;
                    isBossOn = false;
                    break;
            }
        }

        /// <summary>
        /// A recycled ground is a ground passed; nothing is counted or placed before the run
        /// starts, inside the portal or while paused.
        /// </summary>
        public IEnumerator GenerateStuff(float groundX)
        {
            if (generatorPaused || !isGenerating) yield break;
            stageManager.GroundPassed();
            FillGround(groundX);
        }

        /// <summary>
        /// Fills a ground that is already ahead when the run starts, without counting it; it waits
        /// a frame so the stage has read its sub-stage.
        /// </summary>
        public IEnumerator FirstGenerateStuff(float groundX)
        {
            yield return null;
            if (generatorPaused) yield break;
            FillGround(groundX);
        }

        private void FillGround(float groundX)
        {
            SubStage subStage = stageManager.stageData.listSubStage[stageManager.currentSubStage];
            PlacePlatform(groundX, subStage.goldRate);
            if (Random.Range(0, 100) < subStage.goldRate)
            {
                StartCoroutine(goldGenerator.GenerateGoldGameplayItem(new Vector3(groundX - 5f, Ground.groundHeight + 1f, 0)));
            }

            PlaceItem(subStage, new Vector3(groundX + 4f, Ground.groundHeight + 1f, 0));
            if (isBossOn) return;

            // Enemies and traps take evenly spaced places along the ground, from the left.
            int place = 0;
            int enemyCount = RandomInRange(stageManager.enemyRangeValue);
            for (int i = 0; i < enemyCount; i++)
            {
                Spawn(listEnemy[PickEnemy(subStage.enemy)], PlaceOnGround(groundX, place++));
            }

            int trapCount = RandomInRange(stageManager.swordTrapRangeValue);
            for (int i = 0; i < trapCount; i++)
            {
                Spawn(swordTrap, PlaceOnGround(groundX, place++));
            }
        }

        private static Vector3 PlaceOnGround(float groundX, int place)
        {
            return new Vector3(groundX - 6f + place % 5 * 3f, Ground.groundHeight, 0);
        }

        private static int RandomInRange(RangeValue range)
        {
            return Random.Range(range.fromValue, range.toValue + 1);
        }

        private static int PickEnemy(List<EnemyUnitRate> enemies)
        {
            int totalRate = 0;
            for (int i = 0; i < enemies.Count; i++) totalRate += enemies[i].rate;
            int roll = Random.Range(0, totalRate);
            for (int i = 0; i < enemies.Count; i++)
            {
                roll -= enemies[i].rate;
                if (roll < 0) return enemies[i].enemyID;
            }

            return enemies[0].enemyID;
        }

        private void PlaceItem(SubStage subStage, Vector3 position)
        {
            int[] rates =
            {
                subStage.magnetRate, subStage.plusHealthRate, subStage.staminaRate, subStage.dualGoldRate,
                subStage.packGoldRate, subStage.headStoneRate, subStage.dogBoneRate, subStage.hotdogRate,
                subStage.fireTailRate, subStage.iceStoneRate
            };
            int roll = Random.Range(0, 100);
            for (int i = 0; i < rates.Length; i++)
            {
                roll -= rates[i];
                if (roll < 0)
                {
                    Spawn(listItem[i], position);
                    return;
                }
            }
        }

        /// <summary>
        /// One free platform from a random pool, at its own height, with a gold group on top at
        /// the gold rate.
        /// </summary>
        private void PlacePlatform(float groundX, int goldRate)
        {
            List<Transform>[] pools =
            {
                highGroundManager.poolHighGround1, highGroundManager.poolHighGround2, highGroundManager.poolHighGround3
            };
            Transform platform = pools[Random.Range(0, pools.Length)].Find(p => !p.gameObject.activeSelf);
            if (platform == null) return;
            platform.position = new Vector3(groundX, platform.position.y, 0);
            platform.gameObject.SetActive(true);
            if (Random.Range(0, 100) < goldRate)
            {
                StartCoroutine(goldGenerator.GenerateGoldGameplayItem(platform.position + Vector3.up));
            }
        }

        private static void Spawn(ObjectPoolItem item, Vector3 position)
        {
            GameObject spawned = ObjectPooler.Instance.GetPooledObject(item);
            spawned.transform.position = position;
            spawned.SetActive(true);
        }

        /// <summary>
        /// The stage's next boss: a copy of its inactive object, shown with its controller off so
        /// that it finds its states, animator and transform before the controller's OnEnable
        /// makes it appear.
        /// </summary>
        private void BringInBoss()
        {
            List<int> listBossID = stageManager.stageData.listBossID;
            GameObject boss = Instantiate(listBoss[listBossID[listBossID.Count - stageManager.numberOfBoss]]);
            BossController controller = boss.GetComponent<BossController>();
            controller.enabled = false;
            boss.SetActive(true);
            controller.CacheComponent();
            boss.GetComponent<BossHealth>().CacheComponent();
            controller.enabled = true;
        }

        private IEnumerator BringInNextBoss()
        {
            yield return new WaitForSeconds(delayNextBoss);
            BringInBoss();
        }

        public void DoBossExploseEffect(Vector3 position)
        {
            bossExploseEffect.transform.position = position;
            bossExploseEffect.Play();
        }

        /// <summary>
        /// The stage is clear: the effect plays where the last boss fell and the portal opens
        /// ahead; the hero enters it by running into it.
        /// </summary>
        public void DoBossClearEffect(Vector3 position)
        {
            bossClearEffect.transform.position = position;
            bossClearEffect.Play();
            portal.position = new Vector3(ComponentCacher.CameraTrans.position.x + portalOffsetX, Ground.groundHeight, 0);
            portal.gameObject.SetActive(true);
            isPortalOpen = true;
        }

        /// <summary>
        /// Inside the portal the hero runs over a gold pattern while the next stage loads, then
        /// comes out into it.
        /// </summary>
        private IEnumerator PassThroughPortal()
        {
            StartCoroutine(goldGenerator.GenerateGoldSwitchingScene(new Vector3(ComponentCacher.PlayerTrans.position.x + 5f, Ground.groundHeight + 1f, 0)));
            yield return new WaitForSeconds(timeInPortal);
            portal.gameObject.SetActive(false);
            gameStateManager.InvokeGameStateEvent(GameState.COMEOUTPORTAL);
        }
    }
}
