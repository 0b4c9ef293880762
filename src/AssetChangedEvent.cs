/*
 * Two event payloads for the game's event dispatcher: one reports that an asset's amount changed
 * and how listeners should redraw, the other asks views of an asset to show a warning.
 */
using Common.Utilities;
using GameEvent;
using GameEvent.Contracts;
using Inventory;
using static ScriptableObjectData;
using UnityEngine;
using UnityEngine.UI;

public class AssetChangedEvent : IGameEvent
{
    /// <summary>
    /// By default a change is redrawn at once; JustUpdateView makes listeners redraw whatever asset
    /// they show.
    /// </summary>
    public AssetChangedEvent(AssetId assetId, bool updateImediately = true, bool justUpdateView = false)
    {
        AssetId = assetId;
        UpdateImediately = updateImediately;
        JustUpdateView = justUpdateView;
    }

    public AssetId AssetId { get; set; }

    public bool UpdateImediately { get; set; }
    public bool JustUpdateView { get; set; }
}

public class AssetInvaidWarning : IGameEvent
{
    public AssetInvaidWarning(AssetId assetId)
    {
        AssetId = assetId;
    }

    public AssetId AssetId { get; set; }
}
