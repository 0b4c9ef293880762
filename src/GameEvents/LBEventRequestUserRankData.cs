namespace GameEvents
{
    /// <summary>
    /// Asks the sign-in service for the user's own rank (answered with LBEventOnGetUserRankData).
    /// </summary>
    public struct LBEventRequestUserRankData
    {
    }
}
