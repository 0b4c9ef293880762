/*
 * Base menu screen that shows and hides itself when a shared canvas-switch event fires. InitCanvas
 * subscribes InvokeCanvasCallback to that event. The callback shows this canvas after delayShow
 * when the raised EMenuCanvas matches thisCanvas, and hides it otherwise. SwitchToCanvas raises
 * such a switch through CanvasController, except that one value opens a confirm popup instead.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UI.Common.Popups;
using UI.GameMenu;
using UniRx;


namespace Publish
{
	public class MenuCanvas : MonoBehaviour
	{
		/// <summary>
		/// Identity compared against every raised canvas event to decide whether to show or hide.
		/// </summary>
		public EMenuCanvas thisCanvas;

		public bool isShowing = false;

		[SerializeField]
		protected Animator anim;

		public float delayShow = 0.3f;

		public virtual void InitCanvas()
		{
			CanvasController.invokeMenuCanvasEvent += InvokeCanvasCallback;
		}

		protected virtual void InvokeCanvasCallback(EMenuCanvas canvas)
		{
			if (thisCanvas == canvas)
			{
				if (!isShowing)
				{
					// Set before the delayed show fires, so a repeated event within delayShow does
					// not schedule a second show.
					isShowing = true;
					// Invoke calls by name the method whose name HashAnim.showCanvas holds, so
					// HideCanvas can cancel it with the same name.
					Invoke(HashAnim.showCanvas, delayShow);
				}
			}
			else
			{
				if (isShowing)
				{
					HideCanvas();
                    
					isShowing = false;
				}
			}
		}

		public void SwitchToCanvas(int canvas)
		{
			if (6 == canvas)
			{
				List<Inventory.Item> items = new List<Inventory.Item>();
				Inventory.Item item = new Inventory.Item();
				item.itemType = ItemType.Asset;
				item.id = AssetId.GEM_ID;
				item.value = 100;
				items.Add(item);
				string txtTips = "";
				UnityAction onConfirm = null;
				
				// The popup text and confirm action depend on the stored shop button; any value
				// other than 1 or 2 publishes empty text and a null confirm action.
				if (PlayerPrefs.GetInt("currentShopBtn") == 1)
				{
					txtTips = "观看广告即可获得金币x300";
					onConfirm = () =>
					{
						CcClass.post_show_video(() => GameInit.Instance.GameDataManager.PlayerInGameAsset.ModifyAsset(AssetId.GOLD_ID, 300, true));//金币
					};
				}
				else if (PlayerPrefs.GetInt("currentShopBtn") == 2)
				{
					txtTips = "观看广告即可获得钻石x10";
					onConfirm = () =>
					{
						CcClass.post_show_video(() => GameInit.Instance.GameDataManager.PlayerInGameAsset.ModifyAsset(AssetId.GEM_ID, 10, true));//钻石
					};
				}
				MessageBroker.Default.Publish(new ShowConfirmPopupEvent(txtTips, onConfirm, null));
				return;
			}
			// Any other value is cast straight to EMenuCanvas, so it must match a member of that
			// enum.
			CanvasController.Instance.InvokeSpecifyCanvas((EMenuCanvas)canvas);
		}

		public virtual void ShowCanvas()
		{
			gameObject.SetActive(true);
			anim.Play(HashAnim.hashShowCanvas);
			
			AnalyticsManager.OnClickMainMenuAnalytic(thisCanvas.ToString());

		}

		public virtual void HideCanvas()
		{
			// A show still pending from a switch within delayShow is dropped.
			CancelInvoke(HashAnim.showCanvas);
			anim.Play(HashAnim.hashHideCanvas);
		}

		/// <summary>
		/// HideCanvas leaves the object active; only this method deactivates it.
		/// </summary>
		public virtual void OnFinishHideCanvas()
		{
			gameObject.SetActive(false);
		}
	}
}
