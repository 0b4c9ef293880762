/*
 * Holds the event names, parameter keys and ad placement labels used for analytics, and offers
 * static entry points that gameplay code calls when ads are shown, levels are reached, gold is
 * collected, purchases succeed or stages are passed. An instance hooks Unity's sceneLoaded event
 * in Awake, so every scene load is routed to SceneManagerOnSceneLoaded. LogTimePassStage2 also
 * reaches the persistent game statistics through GameInit.Instance.
 */
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.SceneManagement;


public class AnalyticsManager : MonoBehaviour
{
    /// <summary>
    /// Event names and parameter keys are private, so only this class's methods can use them.
    /// </summary>
    static string adsEventName = "watch_vod";
    static string watch_inter = "watch_inter";
    static string adsParameterName = "source";
    /// <summary>
    /// The public ads* strings are placement labels that other classes can read and pass as the
    /// position argument of LogAdsShowSuccess or LogInterAdsShowSuccess.
    /// </summary>
    public static string  adsSaveMe = "SaveMe"; 
    public static string  adsDaily = "DailyRewardx2";
    public static string  adsFreeGold = "FreeGold";
    public static string  adsFreeStamina = "FreeStamina";
    public static string  adsEndGame = "EndGameBonus";
    /// <summary>
    /// This label is for an interstitial, so it pairs with the watch_inter event rather than
    /// watch_vod.
    /// </summary>
    public static string  interAdsEndGame = "EndGame";
    public static string adsSpin = "Spin";
    public static string adsTowerFortune = "TowerFortune";
    static string levelAchieved = "LevelAchieved";
    static string level = "level";
    static string goldCollectedEventName = "gold_collected";
    static string goldCollectedParameter = "gold";
    static string useGoldSaveMeEventName = "save_me_by_gold";
    static string useGoldSaveMeParameter = "result";
    static string unlockHeroEventName = "unlock_hero";
    static string hero_name_Parameter = "hero_name";
    static string powerUpEventName = "power_up";
    static string powerUpParameter = "item";
    static string clickInter = "click_inter";
    static string passStage1 = "pass_stage_1";
    static string passStage2 = "pass_stage_2";
    static string passStage3 = "pass_stage_3";
    static string passStage4 = "pass_stage_4";
    static string passStage5 = "pass_stage_5";
    static string passStage6 = "pass_stage_6";
    static string time = "time";
    static string end_game = "end_game";
    static string check_point = "check_point";
    static string scene_view = "scene_view";
    
    

    /// <summary>
    /// The handler is added once for each instance that wakes, so two AnalyticsManager objects
    /// would each receive every scene load.
    /// </summary>
    void Awake() {
        SceneManager.sceneLoaded += SceneManagerOnSceneLoaded;
    }

    private void SceneManagerOnSceneLoaded(Scene arg0, LoadSceneMode loadSceneMode)
    {
        
    }

    public void InitFireBase() 
    {
        
    }

    private void InitCallback() {
        
    }   

    private void OnHideUnity(bool isGameShown)
    {
        
    }
    
    public static void OnClickMainMenuAnalytic(string label) 
    {
        
    }

    public static void UseGoldSaveMe(string result) 
    {
        
    }

    public static void Scene_View(string scene) 
    {
        
    }

    public static void SendEvent(string category, string action, string label) 
    {
        
    }
    
    public static void UnlockHero(int heroID) 
    {
        
    }
    
    public static void PowerUp(string powerup) 
    {
        
    }

    /// <summary>
    /// This overload adds a numeric value to the category, action and label of the three-argument
    /// overload.
    /// </summary>
    public static void SendEvent(string category, string action, string label, long value) 
    {
        
    }
    
    public static void GoldCollected(int totalGold)
    {
        
    }
    
    public static void TimeAMatch(long time) 
    {
        
    }
    
    private void OnApplicationPause(bool isPaused)
    {
        
    }

    public static void LogAdsShowSuccess(string position) {
        
    }

    public static void LogInterAdsShowSuccess(string position) {
        
    }

    public static void LogLevelArchieved(int levelId) {
        
    }

    /// <summary>
    /// Revenue and currency are passed as strings, so callers format the price before calling.
    /// </summary>
    public static void InappPurchaseSuccess(string contenID, string contentType, string revenue, string currency)
    {
        
    }
    
    public static void LogClickInterAds()
    {
        
    }
    
    public static void LogTimePassStage1(int time)
    {
        
    }
    
    public static void LogTimePassStage2(int time)
    {
// GameInit.Instance and its data manager are used without a null check, so they must exist before
// any stage-2 pass is logged. The counter always grows by 1, and the time argument plays no part
// in it.
GameInit.Instance.GameDataManager.GameStatistics.UpdatePassStage2(1);

    }
    public static void LogTimePassStage3(int time)
    {
        
    }
    public static void LogTimePassStage4(int time)
    {
        
    }
    public static void LogTimePassStage5(int time)
    {
        
    }
    
    public static void LogTimePassStage6(int time)
    {
        
    }
    
    public static void LogTimeEndGame(int time)
    {
        
    }
    
    public static void LogCheckPointEvent(string checkPointName)
    {
        
    }
    
}
