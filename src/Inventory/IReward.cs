namespace Inventory
{
    /// <summary>
    /// A reward that credits itself to the player when claimed.
    /// </summary>
    public interface IReward
    {
        void OnRewardClaimed();
    }
}
