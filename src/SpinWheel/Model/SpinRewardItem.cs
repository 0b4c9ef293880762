using System;

namespace SpinWheel.Model
{
    /// <summary>
    /// One prize of the wheel: itemId is an AssetId for an Asset item and an EPowerUp for a
    /// PowerUp item.
    /// </summary>
    [Serializable]
    public class SpinRewardItem
    {
        public ItemType itemType;
        public int itemId;
        public int value;
    }
}

// SpinWheel imports this namespace; nothing in it is used.
namespace UI.LaunchMenu
{
}
