/*
 * Tells listeners that the owned count of a power-up changed. By default a display showing that
 * power-up refreshes at once, while JustUpdateView makes every display refresh regardless of which
 * power-up it shows.
 */
using UnityEngine;
using UnityEngine.UI;
using GameEvent;
using GameEvent.Contracts;
using Publish.GameData;
using DG.Tweening;


public class PowerUpChangedEvent : IGameEvent
{
    public PowerUpChangedEvent ( EPowerUp powerUp, bool updateImediately = true,bool justUpdateView = false )
    {
        this.PowerUp = powerUp;
        this.UpdateImediately = updateImediately;
        this.JustUpdateView = justUpdateView;
    }
    public EPowerUp PowerUp { get; set; }

    public bool UpdateImediately { get; set; }

    public bool JustUpdateView { get; set; }
}
