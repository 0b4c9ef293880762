/// <summary>
/// Kind of run. The menu names the normal and hard runs Default and HardMode; gameplay switches on
/// NORMAL and HARD, so they are the same values.
/// </summary>
public enum GameMode
{
    NORMAL,
    HARD,
    TRYCHARACTER,
    TEST,
    Default = NORMAL,
    HardMode = HARD
}
