namespace Gameplay
{
    /// <summary>
    /// Gameplay screens; buttons pass them to SwitchToCanvas by number.
    /// </summary>
    public enum EGameplayCanvas
    {
        LOSE,
        SAVEME,
        PAUSE,
        PAUSED
    }
}
