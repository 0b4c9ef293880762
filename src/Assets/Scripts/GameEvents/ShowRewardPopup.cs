/*
 * Event payload carrying the list of items that a reward popup should display.
 */
using System.Collections.Generic;
using Inventory;

namespace Assets.Scripts.GameEvents
{
    public class ShowRewardPopup
    {
        public List<Item> itemList;
        public ShowRewardPopup(List<Item> itemList)
        {
            this.itemList = itemList;
        }
    }
}
