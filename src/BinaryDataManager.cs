/*
 * Holds the player's saved records in memory and writes them back through SaveLoadDataFileHeler
 * under GameDataFiles names. Awake fills every record, then adds any missing main quest statuses.
 * The public getters hand out the same instances this component keeps, so their changes reach disk
 * only on a later save. Unlocks and upgrades write the character or pet array at once, and SaveAll
 * writes every record, the main quest data included.
 */
using System;
using System.Collections.Generic;
using Common.Utilities;
using Publish.GameData;
using UnityEngine;

/// <summary>
/// Hub of saved progress, on the GameInitialization prefab. Awake loads each record from
/// Application.persistentDataPath, or makes a fresh one when none was saved. Unlocks and upgrades
/// save what they change; everything is saved when the app is paused or quits, since many writes
/// (materials, statistics, quests) do not save themselves.
/// </summary>
public class BinaryDataManager : MonoBehaviour
{
    /// <summary>
    /// Nine characters, numbered 0 to 8, match the nine hero slots of the menus.
    /// </summary>
    private const int CHARACTER_COUNT = 9;
    private const int PET_COUNT = 6;
    /// <summary>
    /// The character id is appended to this prefix, so character 3 loads "Character
    /// Initialization/Character 3".
    /// </summary>
    private const string CHARACTER_INITIALIZATION_PATH = "Character Initialization/Character ";

    private PlayerInGameAsset playerInGameAsset;
    private GameStatistics gameStatistics;
    private BoughtPowerUpData boughtPowerUpData;
    private MainQuestData mainQuestData;
    private SelectedPlayCharacter selectedPlayCharacter;
    /// <summary>
    /// Indexed by character id; a fresh array holds CHARACTER_COUNT entries.
    /// </summary>
    private CharacterData[] characterData;
    /// <summary>
    /// Indexed by pet id, 0 to 5 for fresh data.
    /// </summary>
    private PetData[] petData;

    public PlayerInGameAsset PlayerInGameAsset
    {
        get { return playerInGameAsset; }
    }

    public GameStatistics GameStatistics
    {
        get { return gameStatistics; }
    }

    public BoughtPowerUpData BoughtPowerUpData
    {
        get { return boughtPowerUpData; }
    }

    public MainQuestData MainQuestData
    {
        get { return mainQuestData; }
    }

    public SelectedPlayCharacter SelectedPlayCharacter
    {
        get { return selectedPlayCharacter; }
    }

    private void Awake()
    {
        playerInGameAsset = Load<PlayerInGameAsset>(GameDataFiles.PLAYER_IN_GAME_ASSET) ?? new PlayerInGameAsset();
        gameStatistics = Load<GameStatistics>(GameDataFiles.GAME_STATISTICS) ?? new GameStatistics();
        boughtPowerUpData = Load<BoughtPowerUpData>(GameDataFiles.BOUGHT_POWER_UP) ?? new BoughtPowerUpData();
        mainQuestData = Load<MainQuestData>(GameDataFiles.MAIN_QUEST) ?? new MainQuestData();
        selectedPlayCharacter = Load<SelectedPlayCharacter>(GameDataFiles.SELECTED_PLAY) ?? new SelectedPlayCharacter();
        // A saved array keeps the length it was saved with; only missing data is rebuilt with
        // NewCharacterData.
        characterData = Load<CharacterData[]>(GameDataFiles.CHARACTERS) ?? NewCharacterData();
        petData = Load<PetData[]>(GameDataFiles.PETS) ?? NewPetData();

        // CanvasQuest reads status i for quest i, so every quest gets a status in enum order.
        if (mainQuestData.listMainQuestStatus == null)
        {
            mainQuestData.listMainQuestStatus = new List<SMainQuestStatus>();
        }
        // Saved entries stay where they are; each quest without a status is appended with only
        // eMainQuest set. So an empty list ends up in enum order.
        foreach (EMainQuest quest in Enum.GetValues(typeof(EMainQuest)))
        {
            if (!mainQuestData.listMainQuestStatus.Exists(status => status.eMainQuest == quest))
            {
                mainQuestData.listMainQuestStatus.Add(new SMainQuestStatus {eMainQuest = quest});
            }
        }
    }

    private void OnApplicationPause(bool pause)
    {
        // Saving happens only when the app pauses, not when it resumes.
        if (pause)
        {
            SaveAll();
        }
    }

    private void OnApplicationQuit()
    {
        SaveAll();
    }

    public CharacterData GetCharacterData(int characterID)
    {
        // The id must be within the array, 0 to 8 for fresh data; unlike GetPetData there is no
        // fallback.
        return characterData[characterID];
    }

    /// <summary>
    /// An id with no pet, such as -1 for no pet selected, gets a locked level-1 pet that is not
    /// kept.
    /// </summary>
    public PetData GetPetData(int petID)
    {
        // With six pets, GetPetData(6) or GetPetData(-1) returns a fresh PetData, while
        // GetPetData(2) returns the kept third entry.
        return petID >= 0 && petID < petData.Length ? petData[petID] : new PetData();
    }

    public CharacterInitialization GetCharacterInitialization(int characterID)
    {
        return Utilities.LoadScriptableObject<CharacterInitialization>(CHARACTER_INITIALIZATION_PATH + characterID);
    }

    public void UnlockCharacter(int characterID)
    {
        characterData[characterID].Available = true;
        SaveCharacterData();
    }

    public void UpgradeCharacterSkill(int characterID, int skillID)
    {
        // skillID indexes LevelSkill, which holds four entries for fresh data; a skill at level 1
        // goes to 2, and the whole array is saved.
        characterData[characterID].LevelSkill[skillID] += 1;
        SaveCharacterData();
    }

    public void UnlockPet(int petID)
    {
        // For an id outside the array the change lands on the fresh instance GetPetData returns,
        // and the save writes the array unchanged; LevelUpPet works the same way.
        GetPetData(petID).Available = true;
        SavePetData();
    }

    public void LevelUpPet(int petID)
    {
        GetPetData(petID).Level += 1;
        SavePetData();
    }

    /// <summary>
    /// An asset item's id is an AssetId and a power-up item's an EPowerUp; a gem item adds gems.
    /// </summary>
    public void AddItem(ItemType itemType, int id, int value, bool updateImmediately)
    {
        // Item types other than these three change nothing.
        switch (itemType)
        {
            case ItemType.Asset:
                playerInGameAsset.ModifyAsset((AssetId) id, value, updateImmediately);
                break;
            case ItemType.PowerUp:
                // Power-ups take no updateImmediately flag, and this record is saved only by
                // SaveBoughtPowerUpData or SaveAll.
                boughtPowerUpData.ModifyPowerUpItem((EPowerUp) id, value);
                break;
            case ItemType.Gem:
                playerInGameAsset.ModifyAsset(AssetId.GEM_ID, value, updateImmediately);
                break;
        }
    }

    public void SavePlayerInGameAsset()
    {
        SaveLoadDataFileHeler.SaveDataToFile(playerInGameAsset, GameDataFiles.PLAYER_IN_GAME_ASSET);
    }

    public void SaveGameStatisticsData()
    {
        SaveLoadDataFileHeler.SaveDataToFile(gameStatistics, GameDataFiles.GAME_STATISTICS);
    }

    public void SaveBoughtPowerUpData()
    {
        SaveLoadDataFileHeler.SaveDataToFile(boughtPowerUpData, GameDataFiles.BOUGHT_POWER_UP);
    }

    public void SaveSelectedPlay()
    {
        SaveLoadDataFileHeler.SaveDataToFile(selectedPlayCharacter, GameDataFiles.SELECTED_PLAY);
    }

    private void SaveCharacterData()
    {
        SaveLoadDataFileHeler.SaveDataToFile(characterData, GameDataFiles.CHARACTERS);
    }

    private void SavePetData()
    {
        SaveLoadDataFileHeler.SaveDataToFile(petData, GameDataFiles.PETS);
    }

    private void SaveAll()
    {
        SavePlayerInGameAsset();
        SaveGameStatisticsData();
        SaveBoughtPowerUpData();
        SaveSelectedPlay();
        SaveCharacterData();
        SavePetData();
        // Main quest data has no public save of its own, so it reaches disk only here, on pause or
        // quit.
        SaveLoadDataFileHeler.SaveDataToFile(mainQuestData, GameDataFiles.MAIN_QUEST);
    }

    private static T Load<T>(string path) where T : class
    {
        // A null result, meaning nothing was loaded, is what the ?? fallbacks in Awake replace
        // with new records.
        return SaveLoadDataFileHeler.LoadPlayerResourceFromFile<T>(path);
    }

    /// <summary>
    /// Hero 0 starts unlocked; every hero starts with its data asset's stats and skill level 1.
    /// </summary>
    private CharacterData[] NewCharacterData()
    {
        CharacterData[] characters = new CharacterData[CHARACTER_COUNT];
        for (int i = 0; i < characters.Length; i++)
        {
            // Each hero's health and score and gold bonuses come from its initialization asset,
            // loaded by id.
            CharacterInitialization initialization = GetCharacterInitialization(i);
            characters[i] = new CharacterData
            {
                Available = i == 0,
                Health = initialization.Health,
                ScoreBonus = initialization.ScoreBonus,
                GoldBonus = initialization.GoldBonus,
                LevelSkill = new[] {1, 1, 1, 1}
            };
        }

        return characters;
    }

    private static PetData[] NewPetData()
    {
        PetData[] pets = new PetData[PET_COUNT];
        for (int i = 0; i < pets.Length; i++)
        {
            pets[i] = new PetData();
        }

        return pets;
    }
}
