/*
 * Keeps one persistent game object that holds the binary data, daily quest and background
 * managers, and loads it from a Resources prefab the first time the static instance is read while
 * none exists. Awake claims the instance, keeps the object across scene loads and sets the frame
 * rate and resolution, and Start seeds the daily hero award deadline and the day counter in
 * PlayerPrefs. Each frame, Update does three things: it tops chips back up to three once a stored
 * time has passed, moves the day counter on at each passed daily deadline and may unlock a hero,
 * and starts a one-second stamina countdown coroutine. A static counter ensures only one countdown
 * runs at a time.
 */
using System;
using System.Collections;
using UnityEngine;

public class GameInit : MonoBehaviour
{
    private const string GAME_INIT_PATH = "Prefabs/GameInitialization";
    private static GameInit instance;

    [SerializeField] private BinaryDataManager gameDataManager;
    [SerializeField] private DailyQuestManager dailyQuestManager;
    [SerializeField] private Gameplay.BackgroundManager backgroundManager;

    #region PROPERTIES

    public BinaryDataManager GameDataManager
    {
        get { return gameDataManager; }
    }

    public DailyQuestManager DailyQuestManager
    {
        get { return dailyQuestManager; }
    }

    public static GameInit Instance
    {
        get
        {
            if (instance == null)
            {
                // Awake on the new copy also assigns the instance, so later reads return this same
                // object.
                instance = Instantiate(Resources.Load<GameObject>(GAME_INIT_PATH)).GetComponent<GameInit>();
            }

            return instance;
        }
        private set { instance = value; }
    }

    public Gameplay.BackgroundManager BackgroundManager
    {
        get { return backgroundManager; }
    }

    #endregion

    private void Awake()
    {
        instance = this;
        // The object survives scene changes, so its managers and the stamina coroutine keep
        // running between scenes.
        DontDestroyOnLoad(gameObject);
        ApplicationConfig();
    }

    public static bool isActive2;

    private void Start()
    {
        Debug.Log("GameInit SADASDASDASDAS assssssssssssssssssssss");
        Common.Utilities.Singleton<Publish.AndroidGGLeaderboardManager>.Instance.WarmUp();

        if (!PlayerPrefs.HasKey("HeroDailyAward"))
        {
            // The deadline is stored as the next local midnight in Windows file time, as a string;
            // Update compares it against the current file time.
            PlayerPrefs.SetString("HeroDailyAward", DateTime.Now.AddDays(1).Date.ToFileTime().ToString());
        }

        if(!PlayerPrefs.HasKey("DayNumber"))
        {
            PlayerPrefs.SetInt("DayNumber", 1);
        }
    }

    #region AWAKE PROCESS

    private void ApplicationConfig()
    {
        Application.targetFrameRate = 60;
        // Works at double the screen size and trims width when wider than 1.99:1, e.g. 2400x1080
        // gives 4800x2160, ratio about 2.222, so width drops by 4800*0.232, about 1115, to about
        // 3685.
        float width = Screen.width * 2;
        float height = Screen.height * 2;
        float ratio = width / height;
        if (ratio > 1.99f)
        {
            width -= width * (ratio - 1.99f);
        }
        Screen.SetResolution(Convert.ToInt32(width), Convert.ToInt32(height), true);
        Screen.fullScreen = true;
    }
    

    #endregion

    #region Stamina
    private void Update()
    {
        if (PlayerPrefs.HasKey("rewawtime"))
        {
            // The stored value is a file time string; chips below 3 are raised by the difference,
            // e.g. 1 chip gets 2 added. The key is not cleared here, so any later drop below 3 is
            // refilled on the next frame.
            Int64 time = Convert.ToInt64(PlayerPrefs.GetString("rewawtime"));
            if (time < DateTime.Now.ToFileTime() && Instance.GameDataManager.PlayerInGameAsset.Chip < 3)
            {
                var missingChips = 3 - Instance.GameDataManager.PlayerInGameAsset.Chip;
                Instance.GameDataManager.PlayerInGameAsset.ModifyAsset(AssetId.CHIP_ID, missingChips);
            }
        }


        // After the stored midnight passes, the counter goes up by one and a new midnight is
        // stored, so several missed days still count as a single day.
        if (Convert.ToInt64(PlayerPrefs.GetString("HeroDailyAward", DateTime.Now.ToFileTime().ToString())) < DateTime.Now.ToFileTime())
        {
            PlayerPrefs.SetInt("DayNumber", PlayerPrefs.GetInt("DayNumber") + 1);
            int HeroID = 0;
            // Days 1 and 2 give nothing, days 3 to 6 give hero 7 and day 7 onward gives hero 3.
            // A hero already unlocked is not unlocked or counted again.
            if(PlayerPrefs.GetInt("DayNumber") >= 3)
            {
                HeroID = 7;
            }
            if(PlayerPrefs.GetInt("DayNumber") >= 7)
            {
                HeroID = 3;
            }
            if (HeroID != 0 && !Instance.GameDataManager.GetCharacterData(HeroID).Available)
            {
                Debug.Log("UnlockHero=================");
                Instance.GameDataManager.UnlockCharacter(HeroID);
                Instance.GameDataManager.GameStatistics.CharacterUnlocked++;
            }
            PlayerPrefs.SetString("HeroDailyAward", DateTime.Now.AddDays(1).Date.ToFileTime().ToString());
        }

        // A countdown starts only while none is running; the coroutine resets the counter to 0
        // when it finishes, so the next frame can start another while stamina stays below the
        // maximum.
        if (PlayerPrefs.HasKey("StaminaTime") || Instance.GameDataManager.PlayerInGameAsset.Stamina < GameConfig.MAX_STAMINA)
        {
            if (isActive < 1)
            {
                Debug.Log("111111111111111111111111111111111111111111111111111111");
                StartCoroutine(GetStaminaTime());
                isActive++;
            }
           
        }
    }

    public static int isActive;
    IEnumerator GetStaminaTime()
    {
        while (true)
        {
            yield return new WaitForSeconds(1f);
            Debug.Log("111111111");
            // The remaining seconds live in PlayerPrefs so they carry over between sessions; a
            // missing key starts at 1800, so the first tick stores 1799.
            PlayerPrefs.SetFloat("StaminaTime", PlayerPrefs.GetFloat("StaminaTime", 1800f) - 1);
            if (PlayerPrefs.GetFloat("StaminaTime") <= 0)
            {
                Debug.Log("2222222222222222");
                Instance.GameDataManager.PlayerInGameAsset.ModifyAsset(AssetId.STAMINA_ID, 1);
                // Removing the key makes the next countdown start again from 1800 seconds.
                PlayerPrefs.DeleteKey("StaminaTime");
                isActive = 0;
                yield break;
            }
        }
    }
    #endregion


}
