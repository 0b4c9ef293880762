namespace GameEvents
{
    /// <summary>
    /// Published by LBManager after it stores the user's own rank; the leaderboard redraws that row.
    /// </summary>
    public struct LBEventRefreshUiUserRank
    {
    }
}
