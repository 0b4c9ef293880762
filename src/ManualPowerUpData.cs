using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shop price, button cooldown, icons and strength of each power-up.
/// </summary>
public class ManualPowerUpData : ScriptableObject
{
    public List<PowerUpItem> listPowerUpItem;

    public PowerUpItem GetPowerUpItem(EPowerUp powerUp)
    {
        return listPowerUpItem.Find(item => item.powerUp == powerUp);
    }

    /// <summary>
    /// Health added, cooldown fraction cut, seconds of effect, or for the jetpack the x it flies to.
    /// </summary>
    public float GetPowerUpValue(EPowerUp powerUp)
    {
        return GetPowerUpItem(powerUp).value;
    }

    public Sprite GetPowerUpGameplayItem(EPowerUp powerUp)
    {
        return GetPowerUpItem(powerUp).gameplayIcon;
    }
}

[Serializable]
public class PowerUpItem
{
    public EPowerUp powerUp;
    public Sprite icon;
    public Sprite gameplayIcon;
    /// <summary>
    /// In gems.
    /// </summary>
    public int price;
    /// <summary>
    /// Seconds before the gameplay button can be pressed again.
    /// </summary>
    public int cooldown;
    public float value;
}
