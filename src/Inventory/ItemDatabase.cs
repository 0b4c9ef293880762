/*
 * Maps an item type and numeric id to its icon sprite. The id is cast back to AssetId or EPowerUp,
 * and the first matching entry in the matching list is returned. Any type other than Asset or
 * PowerUp throws ArgumentOutOfRangeException.
 */
#region

using System;
using System.Collections.Generic;
using Common.Utilities;
using UnityEngine;

#endregion

namespace Inventory {
    public class ItemDatabase : ScriptableObject {
        [SerializeField] List<AssetVisualData>    assetVisualData;
        [SerializeField] List<PowerUpVisualData>    powerUpVisualData;

        public Sprite GetItemIcon(ItemType itemType, int itemId) {
            
            switch (itemType) {
                case ItemType.Asset:
                    AssetId asset = (AssetId) itemId;
                    // List.Find returns null when no entry matches, so reading .texture then
                    // throws NullReferenceException; the same holds for the power-up lookup.
                    return assetVisualData.Find(data => data.asset == asset).texture;
                case ItemType.PowerUp:
                    EPowerUp powerUp = (EPowerUp) itemId;
                    return powerUpVisualData.Find(data => data.powerUp == powerUp).texture;
                default:
                    throw new ArgumentOutOfRangeException("itemType", itemType, null);
            }
        }
    }

    [Serializable]
    public class ItemVisualData {
        public AssetId id;
        public Sprite  itemIcon;
    }
    
    [Serializable]
    public class AssetVisualData {
        public AssetId     asset;
        public Sprite      texture;
    }
    
    [Serializable]
    public class PowerUpVisualData {
        public EPowerUp     powerUp;
        public Sprite      texture;
    }
}
