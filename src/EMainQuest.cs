/// <summary>
/// Main quests. The number is also the quest's slot, its entry in ManualMainQuest.listMainQuest
/// and its status in MainQuestData (CanvasQuest), so the order is fixed.
/// </summary>
public enum EMainQuest
{
    DISTANCEAGAME,
    TOTALDISTANCE,
    KILLAGAME,
    TOTALKILL,
    UNLOCKCHARACTER,
    UNLOCKPET,
    UPGRADEPETMAX,
    KILLBOSS
}
