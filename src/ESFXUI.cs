/// <summary>
/// Menu sounds by their number in SoundManager's UI list (0 error, 1 click, 2 buy or claim).
/// </summary>
public enum ESFXUI
{
    CLICK_ERROR = 0,
    NOTIFICATION = 2
}
