/*
 * Draws an Item as an icon, looked up in the inventory item database by its type and id, plus its
 * value as text. Callers set itemData before calling Refresh.
 */
using Inventory;
using static ScriptableObjectData;
using UnityEngine;
using UnityEngine.UI;

namespace Publish.Common
{
    public class ItemVisualUi : MonoBehaviour
    {
        [SerializeField] private Image icon;
        [SerializeField] private Text value;
        public Item itemData;

        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }

        public void Refresh(bool isSetNativeSize = true)
        {
            icon.sprite = InventoryManager.ItemDatabase.GetItemIcon(itemData.itemType, itemData.GetId());
            if (isSetNativeSize)
            {
                icon.SetNativeSize();
            }

            value.text = $"{itemData.value}";
        }
    }
}
