using System;
using System.Collections.Generic;
using Inventory;

namespace TowerFortune.Models
{
    /// <summary>
    /// The saved Tower Fortune run: floor 0 means no run, nextTimeReset is in DateTime ticks.
    /// </summary>
    [Serializable]
    public class TFUserData : SaveableClass
    {
        public int currentFloor;
        public int playCount;
        public List<Item> currentItems;
        public long nextTimeReset;
        public bool IsLose;

        public TFUserData()
        {
            currentItems = new List<Item>();
        }
    }
}
