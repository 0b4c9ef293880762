namespace Inventory
{
    /// <summary>
    /// Marks a reward that credits itself to the player when claimed (LBRewardData.OnRewardClaimed).
    /// </summary>
    public interface IReward
    {
    }
}
