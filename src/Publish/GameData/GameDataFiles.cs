/*
 * Gathers the save-file names as string constants, each starting with a slash and ending in .dat;
 * being const, each value is copied into every assembly that reads it.
 */
namespace Publish.GameData
{
    /// <summary>
    /// Save files of BinaryDataManager, relative to Application.persistentDataPath.
    /// </summary>
    public static class GameDataFiles
    {
        public const string PLAYER_IN_GAME_ASSET = "/PlayerInGameAsset.dat";
        public const string GAME_STATISTICS = "/GameStatistics.dat";
        public const string BOUGHT_POWER_UP = "/BoughtPowerUp.dat";
        public const string MAIN_QUEST = "/MainQuest.dat";
        public const string SELECTED_PLAY = "/SelectedPlay.dat";
        public const string CHARACTERS = "/Characters.dat";
        public const string PETS = "/Pets.dat";
    }
}
