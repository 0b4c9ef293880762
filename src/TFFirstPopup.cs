/*
 * Popup shown before a Tower Fortune run. On enable it brings TFManager's saved state up to date
 * and shows the reset cost item only when a play was already used since the last reset and no
 * floor is in progress. Confirming starts the run, either for free on the first play or after
 * spending that cost, and then switches to the Tower Fortune canvas.
 */
using Inventory;
using Publish;
using Publish.Common;
using Publish.Common.Popups;
using TowerFortune;
using UniRx;
using UnityEngine;

public class TFFirstPopup : BasePopup
{
    [SerializeField]
	private ItemVisualUi resourceToPlay;

    private TFManager manager;
    
    private void OnEnable()
    {
        if (manager == null)
        {
            // The manager is looked up only once and then reused, since OnEnable runs every time
            // the popup is shown.
            manager = Common.Utilities.Singleton<TFManager>.Instance;
        }

        // This runs before the floor and play count are read, so a lost run or an expired cooldown
        // is cleared first. For example, once the cooldown has passed, playCount goes back to 0
        // and the cost item stays hidden.
        manager.CheckAndReset();

        if (manager.IsPlaying())
        {
	        btnClose.onClick.Invoke();
	        Observable.TimerFrame(1).Subscribe((l) =>
	        {
		        CanvasController.Instance.InvokeSpecifyCanvas(EMenuCanvas.TowerFortune);
	        }).AddTo(this);
	        return;
        }
        
        var currentFloor = manager.CurrentFloor();
        var playCount = manager.PlayCount();

        // The cost item shows only after at least one play and while the floor is 0, which is the
        // idle value.
        resourceToPlay.gameObject.SetActive(playCount >= 1 && currentFloor <= 0);

        if (!manager.IsFirstTimePlay() && !manager.IsPlaying())
        {
	        resourceToPlay.itemData = manager.GetDatabase().ResourceToReset;
	        resourceToPlay.Refresh(true);
        }
    }

    protected override void OnConfirmClicked()
    {
        base.OnConfirmClicked();
        OnPlay();
    }

    public void OnPlay()
    {
	    if (!manager.IsFirstTimePlay() && !manager.IsPlaying())
	    {
		    var assetCost = manager.GetDatabase().ResourceToReset;
		    // If the player cannot afford the cost, nothing happens: no asset is spent and the
		    // canvas is not switched.
		    if (GameInit.Instance.GameDataManager.PlayerInGameAsset.IsAssetAvailable(assetCost, true))
		    {
			    // The cost is deducted before OnPlayTF, so the play count only goes up after
			    // payment.
			    GameInit.Instance.GameDataManager.PlayerInGameAsset.ModifyAsset(assetCost.id, -assetCost.value, true);
			    manager.OnPlayTF();
			    CanvasController.Instance.InvokeSpecifyCanvas(EMenuCanvas.TowerFortune);
		    }
	    }
	    else if (manager.IsFirstTimePlay())
	    {
		    // The first play is free, because IsFirstTimePlay means floor 0 and zero plays since
		    // the last reset.
		    manager.OnPlayTF();
		    CanvasController.Instance.InvokeSpecifyCanvas(EMenuCanvas.TowerFortune);
	    }
    }
}
