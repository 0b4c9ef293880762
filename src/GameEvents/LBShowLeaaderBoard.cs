namespace GameEvents
{
    /// <summary>
    /// Asks the sign-in service to open its own leaderboard screen.
    /// </summary>
    public struct LBShowLeaaderBoard
    {
    }
}
