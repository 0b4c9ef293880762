/// <summary>
/// Menu canvases of the "Main" scene. Buttons pass the number to MenuCanvas.SwitchToCanvas, where
/// 6 opens the ad-reward popup instead of a canvas, so no canvas takes 6. Main is MAINMENU.
/// </summary>
public enum EMenuCanvas
{
    NONE = 0,
    MAINMENU = 1,
    POWERUP = 2,
    CHARACTER = 3,
    PET = 4,
    PETDETAIL = 5,
    QUEST = 7,
    SHOP = 8,
    SETTING = 9,
    LEADERBOARD = 10,
    SPIN = 11,
    TowerFortune = 12,
    Main = MAINMENU
}

// MenuCanvas imports this namespace; nothing in it is used.
namespace UI.GameMenu
{
}
