/*
 * Keeps one Text label showing the current amount of a single serialized asset, read from the
 * player's in-game asset store. While enabled it listens on the dispatcher. It redraws when a
 * change event names its asset or asks for a view-only refresh. It flashes the label red when a
 * warning event names its asset. Two coroutines add one stamina per interval while stamina is
 * below the maximum, and one of them starts from a delay saved in PlayerPrefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common.Utilities;
using DG.Tweening;
using DG.Tweening.Core;
using GameEvent;
using Inventory;
using static ScriptableObjectData;
using UnityEngine;
using UnityEngine.UI;

public class AssetShower : MonoBehaviour
{
    [SerializeField] private Text txtAsset;
    [SerializeField] private AssetId assetId;

    private Tweener effecTweener;
    private EventDispatcher eventDispatcher;

    /// <summary>
    /// The dispatcher is cached here because OnEnable, which runs after Awake, needs it to
    /// subscribe.
    /// </summary>
    private void Awake()
    {
        eventDispatcher = Singleton<EventDispatcher>.Instance;
    }

    private void OnEnable()
    {
        eventDispatcher.AddListener<AssetChangedEvent>(Handler);
        eventDispatcher.AddListener<AssetInvaidWarning>(AssetInvaidWarningHandler);
        // Draws the value at once so the label is right even if no change event follows enabling.
        ShowAsset();
    }

    private void AssetInvaidWarningHandler(AssetInvaidWarning @event)
    {
        if (@event.AssetId == assetId)
        {
            DoTextWarningColorEffect();
        }
    }

    private void Handler(AssetChangedEvent @event)
    {
        // View-only refreshes skip the asset filter, so every shower redraws its own asset.
        if (@event.JustUpdateView)
        {
            ShowAsset();
            return;
        }

        if (@event.AssetId != assetId)
        {
            return;
        }

        // When UpdateImediately is false the label keeps its old value until a later event or
        // re-enable.
        if (@event.UpdateImediately)
        {
            ShowAsset();
        }
    }

    private void ShowAsset()
    {
        txtAsset.fontSize = 26;
        switch (assetId)
        {
            case AssetId.GOLD_ID:
                txtAsset.text = GameInit.Instance.GameDataManager.PlayerInGameAsset.Gold.ToString();
                break;
            case AssetId.STAMINA_ID:
                // Stamina shows as current over maximum; for example 4 with a maximum of 10 gives
                // "4/10".
                txtAsset.text = GameInit.Instance.GameDataManager.PlayerInGameAsset.Stamina + "/" + GameConfig.MAX_STAMINA;
                break;
            case AssetId.DOGBONE_ID:
                txtAsset.text = GameInit.Instance.GameDataManager.PlayerInGameAsset.DogBoneMaterial.ToString();
                break;
            case AssetId.FIRETAIL_ID:
                txtAsset.text = GameInit.Instance.GameDataManager.PlayerInGameAsset.FireTailMaterial.ToString();
                break;
            case AssetId.HEADSTONE_ID:
                txtAsset.text = GameInit.Instance.GameDataManager.PlayerInGameAsset.HeadstoneMaterial.ToString();
                break;
            case AssetId.HOTDOG_ID:
                txtAsset.text = GameInit.Instance.GameDataManager.PlayerInGameAsset.HotdogMaterial.ToString();
                break;
            case AssetId.ICESTONE_ID:
                txtAsset.text = GameInit.Instance.GameDataManager.PlayerInGameAsset.IceStoneMaterial.ToString();
                break;
            case AssetId.CHIP_ID:
                // Chips show over a fixed 3; for example 2 chips gives "2/3".
                txtAsset.text = $"{GameInit.Instance.GameDataManager.PlayerInGameAsset.Chip}/{3}";
                break;
            case AssetId.GEM_ID:
                txtAsset.text = GameInit.Instance.GameDataManager.PlayerInGameAsset.Gem.ToString();
                break;
            default:
                // An asset id with no case throws, so each AssetId a shower uses needs a case
                // here.
                throw new ArgumentOutOfRangeException();
        }
    }

    private void OnDisable()
    {
        // Removal is skipped when Awake left the dispatcher unset.
        if (eventDispatcher != null)
        {
            eventDispatcher.RemoveListener<AssetChangedEvent>(Handler);
            eventDispatcher.RemoveListener<AssetInvaidWarning>(AssetInvaidWarningHandler);
        }
    }

    private void DoTextWarningColorEffect()
    {
        // Killing without completing does not fire OnComplete, so white is restored here before a
        // new flash starts.
        if (effecTweener != null)
        {
            effecTweener.Kill(false);
            txtAsset.color = Color.white;
        }

        // Five yoyo loops of 0.05 s each go white to red, red to white, and so on, for 0.25 s in
        // all. The odd count ends on red, which is why OnComplete resets the color.
        effecTweener = txtAsset.DOColor(Color.red, 0.05f)
            .SetLoops(5, LoopType.Yoyo)
            .OnComplete(ResetTextColor);
    }

    private void Update()
    {
    }

    private IEnumerator GetStaminaOnline()
    {
        while (true)
        {
            // 1800 seconds is 30 minutes for each stamina point.
            yield return new WaitForSeconds(1800f);

            // At full stamina nothing is added and the wait just repeats.
            if (GameInit.Instance.GameDataManager.PlayerInGameAsset.Stamina < GameConfig.MAX_STAMINA)
            {
                GameInit.Instance.GameDataManager.PlayerInGameAsset.ModifyAsset(AssetId.STAMINA_ID, 1);
            }
        }
    }

    private void ResetTextColor()
    {
        txtAsset.color = Color.white;
    }

    IEnumerator GetStaminaOnlineFromSavedTime()
    {
        // PlayerPrefs returns 0 for a missing key, so without a saved delay the first wait ends
        // almost at once.
        float time = PlayerPrefs.GetFloat("StaminaTime");
        while (true)
        {
            yield return new WaitForSeconds(time);

            if (GameInit.Instance.GameDataManager.PlayerInGameAsset.Stamina < GameConfig.MAX_STAMINA)
            {
                GameInit.Instance.GameDataManager.PlayerInGameAsset.ModifyAsset(AssetId.STAMINA_ID, 1);
                // After the first grant the saved delay is deleted and later waits use 1800
                // seconds. While stamina stays full, the saved delay keeps being reused.
                PlayerPrefs.DeleteKey("StaminaTime");
                time = 1800f;
            }
        }
    }
}
