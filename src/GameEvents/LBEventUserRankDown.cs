namespace GameEvents
{
    /// <summary>
    /// Published by LBManager when fresh rank data reports the user's rank as down.
    /// </summary>
    public struct LBEventUserRankDown
    {
    }
}
