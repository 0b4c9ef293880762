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
            // Uses id when the itemType value is 0 and PowerUpId for every other type.
            return ((int)itemType == 0)? (int) id : (int)PowerUpId;
        }
    }
}
