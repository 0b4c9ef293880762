/*
 * Displays the owned amount of one power-up in a text field. The amount is read from the bought
 * power-up data whenever the object is enabled or a relevant PowerUpChangedEvent arrives, and the
 * component listens only while enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using Common.Utilities;
using GameEvent;
using GameEvent.Contracts;
using Publish.GameData;
using DG.Tweening;

public class PowerUpShower : MonoBehaviour
{

    [SerializeField]
    private Text txtVolume;

    [SerializeField]
    private EPowerUp powerUp;
    public EPowerUp PowerUp
    {
        get
        {
            return powerUp;
        }

        set
        {
            powerUp = value;
        }
    }

    DG.Tweening.Tweener effectTweener;

    #region Mono
    void OnEnable ()
    {
        EventDispatcher.Instance.AddListener<PowerUpChangedEvent>(Handler);
        ShowOwnedPowerUp();

    }

    /// <summary>
    /// JustUpdateView takes priority over both other checks. For example, an event for another
    /// power-up with JustUpdateView true still refreshes this display, while a matching event with
    /// both flags false changes nothing.
    /// </summary>
    private void Handler ( PowerUpChangedEvent @event )
    {
        if (@event.JustUpdateView)
        {
            ShowOwnedPowerUp();
            return;
        }
        if (@event.PowerUp != powerUp)
        {
            return;
        }

        if (@event.UpdateImediately)
        {
            ShowOwnedPowerUp();
        }
        
    }

    private void ShowOwnedPowerUp()
    {
        // Shows the stored value as plain text, with no formatting.
        txtVolume.text = GameInit.Instance.GameDataManager.BoughtPowerUpData.GetPowerUpItemValue(powerUp).ToString();
    }

    void OnDisable ()
    {
        EventDispatcher.Instance.RemoveListener<PowerUpChangedEvent>(Handler);
    }



    #endregion
}
