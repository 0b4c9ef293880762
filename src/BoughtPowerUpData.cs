/*
 * Holds the player's owned power-up counts and the power-ups chosen to carry, and saves each
 * change through GameDataManager. Looking up a count inserts a zero entry for a kind not seen
 * before. Changing a count also dispatches a PowerUpChangedEvent so listeners can refresh.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Common.Utilities;
using GameEvent;
using UnityEngine;

[Serializable]
public class BoughtPowerUpData
{
    public List<EPowerUp> listBoughtPowerUp;

    /// <summary>
    /// Owned count per power-up kind; ModifyPowerUpItem keeps it at zero or above.
    /// </summary>
    [SerializeField] [OptionalField] private Dictionary<EPowerUp, int> powerUpData = new Dictionary<EPowerUp, int>();

    /// <summary>
    /// Power-ups chosen to carry; AddCarryPowerUp adds no duplicates and only adds kinds whose
    /// count was positive at the time.
    /// </summary>
    [SerializeField] [OptionalField] private List<EPowerUp> carryPowerUps = new List<EPowerUp>();

    public BoughtPowerUpData()
    {
        powerUpData = new Dictionary<EPowerUp, int>();
        carryPowerUps = new List<EPowerUp>();
    }

    /// <summary>
    /// OnDeserializing runs before stored fields are read, so a save made before these optional
    /// fields existed loads them empty instead of null.
    /// </summary>
    [OnDeserializing]
    void SetDefaultOptionalValue(StreamingContext sc)
    {
        powerUpData = new Dictionary<EPowerUp, int>();
        carryPowerUps = new List<EPowerUp>();
    }

    public List<EPowerUp> CarryPowerUps
    {
        get { return carryPowerUps; }
    }

    /// <summary>
    /// Reading a kind not seen before stores a zero entry, so this getter can grow the dictionary.
    /// </summary>
    public int GetPowerUpItemValue(EPowerUp powerUp)
    {
        if (!powerUpData.ContainsKey(powerUp)) powerUpData.Add(powerUp, 0);
        return powerUpData[powerUp];
    }

    public void ModifyPowerUpItem(EPowerUp powerUp, int value)
    {
        if (!powerUpData.ContainsKey(powerUp)) powerUpData.Add(powerUp, 0);
        powerUpData[powerUp] += value;
        // Clamps at zero: a count of 2 changed by -5 becomes -3, then 0.
        if (powerUpData[powerUp] <= 0) powerUpData[powerUp] = 0;
        GameInit.Instance.GameDataManager.SaveBoughtPowerUpData();
        Singleton<EventDispatcher>.Instance.Dispatch(new PowerUpChangedEvent(powerUp, true));
    }

    public bool IsPowerUpAvailable(EPowerUp powerUp, int needCount = 1)
    {
        if (!powerUpData.ContainsKey(powerUp)) powerUpData.Add(powerUp, 0);
        return powerUpData[powerUp] >= needCount;
    }

    public bool IsCarryPowerUp(EPowerUp powerUp)
    {
        if (carryPowerUps.Contains(powerUp)) return true;
        return false;
    }

    /// <summary>
    /// Does nothing unless at least one is owned, and saves even when the kind was already being
    /// carried.
    /// </summary>
    public void AddCarryPowerUp(EPowerUp powerUp)
    {
        if (GetPowerUpItemValue(powerUp) <= 0) return;

        if (carryPowerUps == null) carryPowerUps = new List<EPowerUp>();

        if (!carryPowerUps.Contains(powerUp)) carryPowerUps.Add(powerUp);
        GameInit.Instance.GameDataManager.SaveBoughtPowerUpData();
    }

    /// <summary>
    /// Saves whether or not the kind was present.
    /// </summary>
    public void RemoveCarryPowerUp(EPowerUp powerUp)
    {
        if (carryPowerUps.Contains(powerUp)) carryPowerUps.Remove(powerUp);
        GameInit.Instance.GameDataManager.SaveBoughtPowerUpData();
    }

    public void ClearCarryPowerUp()
    {
        carryPowerUps.Clear();
        GameInit.Instance.GameDataManager.SaveBoughtPowerUpData();
    }
}
