namespace GameEvents
{
    /// <summary>
    /// Published by LBManager when fresh rank data reports the user's rank as up.
    /// </summary>
    public struct LBEventUserRankUp
    {
    }
}
