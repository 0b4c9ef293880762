/*
 * Singleton that loads the item database and passes rewards to the game's data manager. The static
 * ItemDatabase property loads the ScriptableObject from databasePath on first access. Start loads
 * it again, which replaces the cached reference once the manager starts. AddResources hands each
 * item to GameDataManager.AddItem with its type, resolved id and value. It can then publish a
 * reward-popup event listing the items through UniRx's MessageBroker.
 */
#region

using System.Collections.Generic;
using Common.Utilities;
using UniRx;
using UI.Common.Popups;

#endregion

namespace Inventory {
    public class InventoryManager : Singleton<InventoryManager> {
        private static string databasePath = "Items/Item Database";
        private static ItemDatabase database;

        public  static ItemDatabase ItemDatabase {
            get {
                if (database == null) {
                    database = Common.Utilities.Utilities.LoadScriptableObject<ItemDatabase>(databasePath);
                }
                return database;
            }
        }

        public void WarmUp() {
        }

        private void Awake() {
        }

        private void Start() {
            LoadData();
        }

        private void LoadData() {
            database = Common.Utilities.Utilities.LoadScriptableObject<ItemDatabase>(databasePath);
        }

        public void AddResources(List<Item> itemList, bool isShowPopupReward = false) {
            foreach (Item item in itemList) {
                AddResource(item);
            }

            if (isShowPopupReward) {
                MessageBroker.Default.Publish(new ShowRewardPopupEvent(string.Empty, itemList, null));
            }
        }

        public void AddResource(Item item) {
            GameInit.Instance.GameDataManager.AddItem(item.itemType, item.GetId(), item.value, true);
        }

        public void AddResource(List<Item> items) {
            foreach (Item item in items) {
                AddResource(item);
            }
        }

    }
}
