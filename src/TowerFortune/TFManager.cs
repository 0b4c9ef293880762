/*
 * Singleton holding the state of a Tower Fortune run. On Awake it loads a database
 * ScriptableObject and a per-player save file, and every method that changes state writes that
 * file at once. A run starts with OnPlayTF at floor 1. Each card pick goes through SaveReward or
 * SetLose, and OnNextFloor advances the floor and publishes either TFFinishGame or
 * TFStartNewFloor. OnClaimReward or OnGiveUp end the run and start a cooldown of TimeToReset
 * hours. CheckAndReset clears a lost run and, once the cooldown passes, gives the player a free
 * play again.
 */
using System;
using System.Collections.Generic;
using Common.Utilities;
using Inventory;
using Publish.Common.Popups;
using Support;
using TowerFortune.Datas;
using TowerFortune.Models;
using UI.Common.Popups;
using UniRx;
using UnityEngine;

/// <summary>
/// Sent when a card is clicked, with its reward and slot index. A null item means the losing card
/// was picked.
/// </summary>
public class TFCardClickEvent : IMessage
{
    public Item item;
    public int pos;
    public TFCardClickEvent(Item item, int pos)
    {
        this.item = item;
        this.pos = pos;
    }
}

public struct TFPlayOnEvent : IMessage
{
}

public struct TFGiveUpEvent : IMessage
{
}

public struct TFRefreshUi : IMessage
{
}

public struct TFFinishGame : IMessage
{
}

public struct TFChiaBai : IMessage
{
}

public struct TFKetThucChiaBai : IMessage
{
}

public struct TFStartNewFloor : IMessage
{
}

public struct TFShowLosePanel : IMessage
{
}

public struct TFShowWinPanel : IMessage
{
}

namespace TowerFortune
{
    public class TFManager : Singleton<TFManager>
    {
        private TFDatabase database;
        private string rewardDataPath = "TowerFortune/TFDatabase";
        
        private TFUserData userData;
        private string userDataPath = "/TF.dat";

        private void Awake()
        {
            LoadData();
        }

        private void LoadData()
        {
            database = Utilities.LoadScriptableObject<TFDatabase>(rewardDataPath);
            
            // If no save file is loaded, the result is null and fresh default data is used
            // instead.
            userData = SaveLoadDataFileHeler.LoadPlayerResourceFromFile<TFUserData>(userDataPath);
            if (userData == null)
            {
                userData = new TFUserData();
            }
            // Applying a pending loss or an expired cooldown here means no caller ever reads stale
            // state after load.
            CheckAndReset();
        }

        public TFDatabase GetDatabase()
        {
            return database;
        }

        private void SaveUserData()
        {
            SaveLoadDataFileHeler.SaveDataToFile(userData, userDataPath);
        }

        public List<Item> GetFloorReward(int floor)
        {
            // The list is indexed directly by floor number, which is 1 on the first floor of a
            // run, and the floor's list must not be empty.
            var rewardList = database.FloorRewardList[floor].RewardList;
            var itemNumber = rewardList.Count;
            var rewardPerRow = database.RewardPerRow;
            var resultList = new List<Item>();
            for (int i = 0; i < rewardPerRow; i++)
            {
                // Picks are independent and made with replacement, and the int Range excludes its
                // upper bound. For example, with 5 entries and RewardPerRow 3, three indices from
                // 0 to 4 are drawn and may repeat.
                resultList.Add(rewardList[UnityEngine.Random.Range(0, itemNumber)]);
            }

            return resultList;
        }

        public int CurrentFloor()
        {
            return userData.currentFloor;
        }

        public int PlayCount()
        {
            return userData.playCount;
        }

        public List<Item> CurrentReward()
        {
            return userData.currentItems;
        }

        public bool IsFirstTimePlay()
        {
            // True only when no floor is in progress and no play has been counted since the last
            // reset.
            return userData.currentFloor == 0 && userData.playCount == 0;
        }

        public bool IsPlaying()
        {
            if (userData.currentFloor > 0)
            {
                userData.currentFloor = 0;
                userData.IsLose = false;
                SaveUserData();
            }

            return false;
        }

        /// <summary>
        /// Rewards merge on itemType plus id. A match adds to the existing value; anything else is
        /// appended as a copy, so merging never changes the database. Saving at once keeps the pick
        /// if the app closes.
        /// </summary>
        public void SaveReward(Item reward)
        {
            //Check if Available;
            if (!userData.currentItems
                .Exists(item => item.itemType == reward.itemType && item.GetId() == reward.GetId()))
            {
                userData.currentItems.Add((Item) reward.DeepClone());
            }
            else
            {
                var currentItem = userData.currentItems
                    .Find(item => item.itemType == reward.itemType && item.GetId() == reward.GetId());
                currentItem.value += reward.value;
            }

            SaveUserData();
        }

        public void OnClaimReward()
        {
            // The list is replaced instead of cleared, so the list object passed to AddResources
            // keeps its contents.
            Singleton<InventoryManager>.Instance.AddResources(userData.currentItems, false);
            userData.currentItems = new List<Item>();
            userData.currentFloor = 0;
            // The deadline is stored in DateTime ticks, TimeToReset hours from now. For example,
            // TimeToReset 24 means the next free play comes a day after claiming.
            userData.nextTimeReset = DateTime.Now.Ticks + TimeHelper.OneHour * database.TimeToReset;
            userData.IsLose = false;
            SaveUserData();
        }

        public void OnGiveUp()
        {
            userData.currentItems = new List<Item>();
            userData.currentFloor = 0;
            userData.nextTimeReset = DateTime.Now.Ticks + TimeHelper.OneHour * database.TimeToReset;
            userData.IsLose = false;
            SaveUserData();
            // Only giving up publishes an event. TFCanvas answers it by returning to the main
            // canvas.
            MessageBroker.Default.Publish(new TFGiveUpEvent());
        }

        public void SetLose()
        {
            // Only a flag is set here. The collected items and the floor are wiped by the next
            // CheckAndReset.
            userData.IsLose = true;
            SaveUserData();
        }

	    public void OnNextFloor()
	    {
		    // The floor is raised and saved before publishing, so subscribers see the new floor.
		    // With NumberFloor 5, a win on floor 4 makes it 5, which publishes TFFinishGame. A run
		    // therefore has NumberFloor - 1 picks.
		    userData.currentFloor++;
		    SaveUserData();
		    //Finish whole game
		    if (userData.currentFloor >= database.NumberFloor)
		    {
			    MessageBroker.Default.Publish(new TFFinishGame());
		    }
		    else
		    {
			    MessageBroker.Default.Publish(new TFStartNewFloor());
		    }
	    }
        
        //Check time to reset
        public void CheckAndReset()
        {
            // The floor is captured before the loss wipe below. A lost run that was on floor 3 is
            // cleared, but it does not also pass the cooldown check in the same call.
            long nextReset = userData.nextTimeReset;
            long currentTime = DateTime.Now.Ticks;
            var currentFloor = userData.currentFloor;
            if (userData.IsLose)
            {
                userData.currentItems = new List<Item>();
                userData.currentFloor = 0;
                userData.IsLose = false;
                SaveUserData();
            }
            if (currentFloor <= 0)
            {
                // A fresh save, whose nextTimeReset is 0, takes this branch on its first check and
                // so gets a deadline set.
                if (nextReset < currentTime)
                {
                    // The new deadline counts from now, and playCount goes back to 0, which makes
                    // the next play free.
                    nextReset = currentTime + TimeHelper.OneHour * database.TimeToReset;
                    userData.nextTimeReset = nextReset;
                    userData.currentItems = new List<Item>();
                    userData.playCount = 0;
                    userData.currentFloor = 0;
                    userData.IsLose = false;
                    SaveUserData();
                }
            }
        }
        
        public void OnPlayTF()
        {
            // The run starts at floor 1, because 0 marks that no run is in progress.
            userData.currentFloor = 1;
            userData.playCount++;
            SaveUserData();
        }
    }
}
