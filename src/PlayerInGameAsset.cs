/*
 * Holds the player's currencies and crafting materials; ModifyAsset changes them and
 * IsAssetAvailable checks them. ModifyAsset adds a signed amount, saves the asset data and
 * dispatches an AssetChangedEvent. IsAssetAvailable compares a held amount with a needed one. When
 * the player is short, it may dispatch a warning and publish popup events through UniRx's
 * MessageBroker. For stamina, gold and gem shortfalls, the popup offers a video whose callback
 * grants a fixed amount through ModifyAsset, which in turn saves and notifies.
 */
using System;
using Common.Utilities;
using GameEvent;
using UI.Common.Popups;
using Inventory;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using System.Runtime.Serialization;

[Serializable]
public class PlayerInGameAsset
{ 
    private int gold;
    private int stamina;
    private bool removeAds;
    /// <summary>
    /// The material, chip and gem fields are OptionalField, so saves that lack them still load.
    /// </summary>
    [OptionalField]
    private int headstoneMaterial;
    [OptionalField]
    private int dogBoneMaterial;
    [OptionalField]
    private int hotdogMaterial;
    [OptionalField]
    private int iceStoneMaterial;
    [OptionalField]
    private int fireTailMaterial;
    [OptionalField]
    private int chip;
    [OptionalField]
    private int gem;

    public PlayerInGameAsset(int initGold = GameConfig.INIT_GOLD, int initStamina = GameConfig.INIT_STAMINA,
         int initChip = GameConfig.INIT_CHIP, bool initRemoveAds = false, int initGem = GameConfig.INIT_GEM)
    {
        gold = initGold;
        stamina = initStamina;
        removeAds = true;
        chip = 3;
        gem = initGem;
        headstoneMaterial = 0;
        dogBoneMaterial = 0;
        hotdogMaterial = 0;
        fireTailMaterial = 0;
        iceStoneMaterial = 0;
        PlayerPrefs.SetInt("myStamina", 3);
    }

    public int Gold
    {
        get { return gold; }
        set { gold = value; }
    }

    public int Stamina
    {
        get { return stamina; }
        set { stamina = value; }
    }

    public bool RemoveAds
    {
        get { return removeAds; }
    }

    public int IceStoneMaterial
    {
        get { return iceStoneMaterial; }
        set { iceStoneMaterial = value; }
    }

    public int FireTailMaterial
    {
        get { return fireTailMaterial; }
        set { fireTailMaterial = value; }
    }

    public int DogBoneMaterial
    {
        get { return dogBoneMaterial; }
        set { dogBoneMaterial = value; }
    }

    public int HeadstoneMaterial
    {
        get { return headstoneMaterial; }
        set { headstoneMaterial = value; }
    }

    public int HotdogMaterial
    {
        get { return hotdogMaterial; }
        set { hotdogMaterial = value; }
    }

    public int Chip
    {
        get { return chip; }
    }

    public int Gem
    {
        get { return gem; }
        set { gem = value; }
    }

    /// <summary>
    /// Raises stamina toward MAX_STAMINA (5) but never lowers a value already at or above the cap.
    /// Example: stamina 3 with value 4 gives Min(7, 5) = 5, while stamina 6 stays 6 whatever the
    /// value.
    /// </summary>
    public void GetOfflineStamina(int value)
    {
        if (stamina >= GameConfig.MAX_STAMINA) return;

        stamina = Mathf.Min(stamina + value, GameConfig.MAX_STAMINA);

        if (stamina < 0) stamina = GameConfig.MAX_STAMINA;
    }

    public void RemoveAdsFromApp()
    {
        removeAds = false;
    }

    /// <summary>
    /// Runs before stored fields are read, so a save that lacks the material fields loads them as
    /// 0.
    /// </summary>
    [OnDeserializing]
    void SetDefaultMaterialValue(StreamingContext sc)
    {
        fireTailMaterial = 0;
        dogBoneMaterial = 0;
        iceStoneMaterial = 0;
        hotdogMaterial = 0;
        headstoneMaterial = 0;
       
    }

    /// <summary>
    /// Adds value as it is, so a negative value spends and no floor at zero is applied. Saving and
    /// the AssetChangedEvent come after the switch, so an unknown AssetId throws before anything is
    /// saved or dispatched. isAnimating is only passed on in the event.
    /// </summary>
    public void ModifyAsset(AssetId asset, int value,bool isAnimating=true)
    {
        switch (asset)
        {
            case AssetId.GOLD_ID:
                {
                    gold += value;
                    break;
                }
            case AssetId.STAMINA_ID:
                {
                    Debug.Log("value================" + value);
                    stamina += value;
                    break;
                }
            case AssetId.DOGBONE_ID:
                {
                    dogBoneMaterial += value;
                    break;
                }
            case AssetId.FIRETAIL_ID:
                {
                    fireTailMaterial += value;
                    break;
                }
            case AssetId.HEADSTONE_ID:
                {
                    headstoneMaterial += value;
                    break;
                }
            case AssetId.HOTDOG_ID:
                {
                    hotdogMaterial += value;
                    break;
                }
            case AssetId.ICESTONE_ID:
                {
                    iceStoneMaterial += value;
                    break;
                }
            case AssetId.CHIP_ID:
                {
                    chip += value;
                    if (value < 0)
                    {
                        // Spending chips stores the local midnight that starts the next day as a
                        // file-time string under "rewawtime"; gaining chips leaves that value
                        // untouched. Example: a spend at any hour of a day records the start of
                        // the following day.
                        PlayerPrefs.SetString("rewawtime", DateTime.Now.AddDays(1).Date.ToFileTime().ToString());
                    }
                     
                    break;
                }
            case AssetId.GEM_ID:
                {
                    gem += value;
                    break;
                }
            default:
                throw new ArgumentOutOfRangeException("asset", asset, null);
        }
        GameInit.Instance.GameDataManager.SavePlayerInGameAsset();
        Singleton<EventDispatcher>.Instance.Dispatch(new AssetChangedEvent(asset, isAnimating));
    }

    /// <summary>
    /// Uses the Item's id as the asset and its value as the needed amount. The inner call runs with
    /// warningInvalid left true, so the warning and any video offer fire in addition to the
    /// optional message popup.
    /// </summary>
    public bool IsAssetAvailable(Item asset, bool showMessangeIfUnavailable = false)
    {
        var rt = IsAssetAvailable(asset.id, asset.value);
        if (!rt)
        {
            if (showMessangeIfUnavailable)
            {
                ShowMessagePopupEvent popupData = new ShowMessagePopupEvent(string.Format("Not enough resource value"));
                MessageBroker.Default.Publish(popupData);
            }
        }

        return rt;
    }

    /// <summary>
    /// Availability means held &gt;= needed, so a need of 0 always passes. The warning dispatch
    /// depends on warningInvalid, but the stamina, gold and gem video offers below are published on
    /// any shortfall regardless.
    /// </summary>
    public bool IsAssetAvailable(AssetId assetId, int needVolume, bool warningInvalid = true)
    {
        bool rt;
        switch (assetId)
        {
            case AssetId.GOLD_ID:
                rt = gold >= needVolume;
                break;
            case AssetId.STAMINA_ID:
                rt = stamina >= needVolume;
                break;
            case AssetId.DOGBONE_ID:
                rt = dogBoneMaterial >= needVolume;
                break;
            case AssetId.FIRETAIL_ID:
                rt = fireTailMaterial >= needVolume;
                break;
            case AssetId.HEADSTONE_ID:
                rt = headstoneMaterial >= needVolume;
                break;
            case AssetId.HOTDOG_ID:
                rt = hotdogMaterial >= needVolume;
                break;
            case AssetId.ICESTONE_ID:
                rt = iceStoneMaterial >= needVolume;
                break;
            case AssetId.CHIP_ID:
                rt = chip >= needVolume;
                break;
            case AssetId.GEM_ID:
                rt = gem >= needVolume;
                break;
            default:
                // An unknown id throws before any warning or popup.
                throw new ArgumentOutOfRangeException("asset", assetId, null);
        }
        if (!rt && warningInvalid)
        {
            Singleton<EventDispatcher>.Instance.Dispatch(new AssetInvaidWarning(assetId));
        }
        // The OK callback calls CcClass.post_show_video and passes it a callback that grants 3
        // stamina through ModifyAsset, which saves and dispatches the change. The stamina is
        // granted only if that inner callback is invoked.
        if (!rt && assetId == AssetId.STAMINA_ID)
        {
            string title = "观看广告即可获得体力x3";
            ShowConfirmPopupEvent popupData = new ShowConfirmPopupEvent(title: title, okCallBack: () =>
            {
                CcClass.post_show_video(() =>
                {
                    GameInit.Instance.GameDataManager.PlayerInGameAsset.ModifyAsset(AssetId.STAMINA_ID, 3, true);
                });
            });
            MessageBroker.Default.Publish(popupData);
        }

        // Same pattern for gold, granting 300.
        if (!rt && assetId == AssetId.GOLD_ID)
        {
            string title = "观看广告即可获得金币x300";
            ShowConfirmPopupEvent popupData = new ShowConfirmPopupEvent(title: title, okCallBack: () =>
            {
                CcClass.post_show_video(() =>
                {
                    GameInit.Instance.GameDataManager.PlayerInGameAsset.ModifyAsset(AssetId.GOLD_ID, 300, true);
                });
            });
            MessageBroker.Default.Publish(popupData);
        }

        // Same pattern for gems, granting 10.
        if (!rt && assetId == AssetId.GEM_ID)
        {
            string title = "观看广告即可获得钻石x10";
            ShowConfirmPopupEvent popupData = new ShowConfirmPopupEvent(title: title, okCallBack: () =>
            {
                CcClass.post_show_video(() =>
                {
                    GameInit.Instance.GameDataManager.PlayerInGameAsset.ModifyAsset(AssetId.GEM_ID, 10, true);
                });
            });
            MessageBroker.Default.Publish(popupData);
        }

        return rt;
    }
}
