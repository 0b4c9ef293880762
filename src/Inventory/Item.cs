#region

using System;

#endregion

namespace Inventory {
    [Serializable]
    public class Item {
        public ItemType itemType;
        public AssetId id;
        public EPowerUp PowerUpId;
        public int value;

        public int GetId() {
            // Uses id for an Asset and PowerUpId for every other type.
            return (itemType == ItemType.Asset)? (int) id : (int)PowerUpId;
        }
    }
}
