namespace GameEvents
{
    /// <summary>
    /// Asks the sign-in service for the ranked player list (answered with LBEventOnGetListPlayerRankData).
    /// </summary>
    public struct LBEventRequestRankData
    {
    }
}
