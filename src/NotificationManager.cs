/*
 * Keeps one persistent notification reward record for the whole app and saves it to disk. The
 * first NotificationManager to wake becomes the static Instance and survives scene loads, and any
 * later copy destroys its own GameObject. Awake loads the record from a JSON file in the
 * persistent data folder. GetKeyAndValue fills the record from a key/value payload. The record is
 * written back whenever the app loses focus or quits.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

#region NotificationData

/// <summary>
/// Serialized by JsonUtility into notifyRewardData.dat, so renaming a field changes the file's JSON
/// keys and older saves lose that value.
/// </summary>
[Serializable]
public class NotificationRewardData
{
    [SerializeField]
    private string rewardKey;

    [SerializeField]
    private int rewardValue;

    [System.Runtime.Serialization.OptionalField]
    public bool isForceShowSaleOffPanel;

    public string RewardKey
    {
        get { return rewardKey; }
        set { rewardKey = value; }
    }

    public int RewardValue
    {
        get { return rewardValue; }
        set { rewardValue = value; }
    }
}

#endregion NotificationData

public class NotificationManager : MonoBehaviour
{
    /// <summary>
    /// Kept out of Unity's inspector serialization because it is always replaced at runtime by
    /// LoadNotificationRewarData.
    /// </summary>
    [NonSerialized]
    public NotificationRewardData notificationRewardData;

    //Notification
    [SerializeField]
    private string appID = "YOUR_APP_ID";

    [SerializeField]
    private string gameServicesID = "YOUR_GAME_SERVICES_ID";

    /// <summary>
    /// Private field, and nothing in this class reads or writes it.
    /// </summary>
    private int LastNotificationId;
    public static NotificationManager Instance;

    /// <summary>
    /// Duplicate managers return before loading, so only the surviving Instance touches the save
    /// file.
    /// </summary>
    private void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);

        LoadNotificationRewarData();
    }

    // Use this for initialization
    private void Start()
    {
    }

    /// <summary>
    /// Always leaves notificationRewardData non-null. A missing file is created with a default
    /// record. A file whose JSON fails to parse, or parses to null, falls back to a default record
    /// in memory, and the file stays unchanged until the next save overwrites it.
    /// </summary>
    public void LoadNotificationRewarData()
    {
        string filePath = "/notifyRewardData.dat";

        if (File.Exists(Application.persistentDataPath + filePath))
        {
            string json = File.ReadAllText(Application.persistentDataPath + filePath);

            // JsonUtility throws ArgumentException on malformed JSON; any other read or parse
            // error is not caught here.
            try
            {
                notificationRewardData = JsonUtility.FromJson<NotificationRewardData>(json);
            }
            catch (ArgumentException)
            {
                notificationRewardData = null;
            }

            if (notificationRewardData == null)
            {
                notificationRewardData = new NotificationRewardData();
            }
        }
        else
        {
            notificationRewardData = new NotificationRewardData();

            File.WriteAllText(Application.persistentDataPath + filePath, JsonUtility.ToJson(notificationRewardData));
        }
    }

    /// <summary>
    /// Overwrites the whole file with the current record; it relies on Awake having loaded a
    /// non-null record first.
    /// </summary>
    public void SaveNotificationRewardData()
    {
        string filePath = "/notifyRewardData.dat";

        File.WriteAllText(Application.persistentDataPath + filePath, JsonUtility.ToJson(notificationRewardData));
    }

    /// <summary>
    /// Each recognised reward key overwrites RewardKey and RewardValue, so a payload with several
    /// rewards keeps whichever one is enumerated last. Reward values must be strings: "50" gives
    /// 50, a non-numeric string throws FormatException, and a non-string value fails the cast.
    /// "Sale Off" only raises the panel flag, and unrecognised keys are ignored.
    /// </summary>
    private void GetKeyAndValue(Dictionary<string, object> additionalData)
    {
        foreach (KeyValuePair<string, object> content in additionalData)
        {
            switch (content.Key)
            {
                case "Gold":
                    notificationRewardData.RewardKey = content.Key;
                    notificationRewardData.RewardValue = Convert.ToInt32((string)additionalData[content.Key]);
                    break;

                case "Stamina":
                    notificationRewardData.RewardKey = content.Key;
                    notificationRewardData.RewardValue = Convert.ToInt32((string)additionalData[content.Key]);
                    break;

                case "Material Headstone":
                    notificationRewardData.RewardKey = content.Key;
                    notificationRewardData.RewardValue = Convert.ToInt32((string)additionalData[content.Key]);
                    break;

                case "Material Dog Bone":
                    notificationRewardData.RewardKey = content.Key;
                    notificationRewardData.RewardValue = Convert.ToInt32((string)additionalData[content.Key]);
                    break;

                case "Material Hot Dog":
                    notificationRewardData.RewardKey = content.Key;
                    notificationRewardData.RewardValue = Convert.ToInt32((string)additionalData[content.Key]);
                    break;

                case "Material Fire Tail":
                    notificationRewardData.RewardKey = content.Key;
                    notificationRewardData.RewardValue = Convert.ToInt32((string)additionalData[content.Key]);
                    break;

                case "Material Ice Stone":
                    notificationRewardData.RewardKey = content.Key;
                    notificationRewardData.RewardValue = Convert.ToInt32((string)additionalData[content.Key]);
                    break;

                case "Sale Off":
                    notificationRewardData.isForceShowSaleOffPanel = true;
                    break;
            }
        }
    }

    public void SendTag(string tag)
    {
    }

    /// <summary>
    /// Losing focus is the usual last callback on mobile before the app is suspended, so saving
    /// here keeps the data even if OnApplicationQuit never runs.
    /// </summary>
    private void OnApplicationFocus(bool focusStatus)
    {
        if (!focusStatus)
        {
            SaveNotificationRewardData();
        }
    }

    private void OnApplicationQuit()
    {
        // Exceptions are swallowed so a failed write cannot interrupt shutdown.
        try
        {
            SaveNotificationRewardData();
        }
        catch (Exception)
        {
        }
    }
}
