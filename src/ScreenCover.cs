/*
 * Manages one overlay canvas that places popups, a dimming cover, toasts, a busy indicator and a
 * loading screen above the rest of the UI. Static entry points call static delegates that start
 * out as no-ops, so a call made before Awake does nothing. Awake then hooks those delegates to
 * this instance and its child components. Popups marked as stacked are kept in a list that sets
 * their sorting order, and the cover canvas always sorts one step below the popup being shown.
 * Every scene load reruns OnEnable, which clears the stack and hides the cover.
 */
using System;
using System.Collections.Generic;
using Common.Utilities;
using GameEvent;
using UI.ScreenCover;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ScreenCover : MonoBehaviour
{
    private EventDispatcher eventDispatcher;
    private Canvas canvas;

    [SerializeField]
    private Canvas coverCanvas;

    [SerializeField]
    private Image coverPanel;

    private Canvas lastUnstackCanvas;

    [SerializeField]
    private GameObject coverInProcess;

    [SerializeField]
    private LoadingCover loadingCover;

    [SerializeField]
    private ProcessCover processCover;

    [SerializeField]
    private ToastMessage toastMessage;

    /// <summary>
    /// Stacked popups in the order they were shown; the last entry is the topmost.
    /// </summary>
    [SerializeField]
    private List<RectTransform> stackLayer = new List<RectTransform>();

    private void Awake()
    {
        eventDispatcher = Singleton<EventDispatcher>.Instance;
        canvas = GetComponent<Canvas>();
        SceneManager.sceneLoaded += SceneManager_sceneLoaded;

        onShowProcessCover += processCover.EnableProcessCover;
        onShowToast += toastMessage.ShowToast;
        onShowUiElement += ShowUIWithCoverHandler;
        onShowLoading += OnShowLoadingHandler;
    }

    /// <summary>
    /// The sorting layer is set after the cover is disabled, so the root canvas always returns to
    /// the "Overlay" layer after a reset.
    /// </summary>
    private void OnEnable()
    {
        canvas.worldCamera = GameCameraUI.CameraUI;

        lastUnstackCanvas = null;
        stackLayer.Clear();

        DisableCoverCanvas();

        canvas.sortingLayerName = "Overlay";
    }

    public static void EnableProcessCover(bool isEnable)
    {
        onShowProcessCover(isEnable);
    }

    private static Action<bool> onShowProcessCover = b => { };

    public static void ShowToast(string message)
    {
        onShowToast(message);
    }

    private static Action<string> onShowToast = s => { };

    public static void ShowUiElement(UiElementShowUp uiElement)
    {
        onShowUiElement(uiElement);
    }

    private static Action<UiElementShowUp> onShowUiElement = popupsEvent => { };

    /// <summary>
    /// Showing a popup activates it, gives it its own override-sorting canvas on the "UI" layer and
    /// places the cover right below it. Any earlier unstacked popup drops its override first.
    /// Hiding a popup deactivates it and shows the next popup down again, or disables the cover
    /// when none is left.
    /// </summary>
    private void ShowUIWithCoverHandler(UiElementShowUp @event)
    {
        RectTransform popupsRect = @event.PopupTransform;

        if (lastUnstackCanvas != null)
        {
            lastUnstackCanvas.overrideSorting = false;
            lastUnstackCanvas = null;
        }

        if (@event.isShow)
        {
            popupsRect.gameObject.SetActive(true);
            // Enable/Show Cover Layer

            coverPanel.color = new Color32(0, 0, 0, (byte) @event.alpha);

            if (@event.isStackLayer && !stackLayer.Contains(popupsRect))
            {
                stackLayer.Add(popupsRect);
            }

            //Add canvas if need
            Canvas popupsCanvas = popupsRect.GetComponent<Canvas>();
            if (popupsCanvas == null)
                popupsCanvas = popupsRect.gameObject.AddComponent<Canvas>();

            popupsCanvas.pixelPerfect = false;
            popupsCanvas.overrideSorting = true;
            popupsCanvas.sortingLayerName = "UI";

            // The order is twice the stack depth, which leaves an odd slot under each popup for
            // the cover; for example, the second stacked popup gets 4 and the cover gets 3.
            // Unstacked popups always use 100, with the cover at 99.
            if (@event.isStackLayer)
            {
                popupsCanvas.sortingOrder = stackLayer.Count * 2;
            }
            else
            {
                lastUnstackCanvas = popupsCanvas;
                popupsCanvas.sortingOrder = 100;
            }


            //Add raycaster if need
            GraphicRaycaster raycaster = popupsRect.GetComponent<GraphicRaycaster>();
            // Without a GraphicRaycaster, a popup with its own canvas would not receive clicks.
            if (raycaster == null)
            {
                popupsCanvas.gameObject.AddComponent<GraphicRaycaster>();
                popupsCanvas.overrideSorting = true;
            }

            coverCanvas.sortingOrder = popupsCanvas.sortingOrder - 1;
            coverCanvas.enabled = true;
            coverCanvas.sortingLayerName = "UI";
        }
        else
        {
            //Disable/Hide Cover Layer
            if (popupsRect == null)
            {
                coverCanvas.enabled = false;
                return;
            }

            popupsRect.gameObject.SetActive(false);
            // An unstacked popup is in no stack, yet the cover under it moves too.
            if (stackLayer.Contains(popupsRect) || coverCanvas.enabled)
            {
                stackLayer.Remove(popupsRect);

                // Re-showing the new top entry moves the cover under it with the default darkness
                // of 230, whatever alpha that popup first used.
                if (stackLayer.Count > 0)
                {
                    ShowUIWithCoverHandler(new UiElementShowUp(stackLayer[stackLayer.Count - 1], true, true,
                            230));
                }
                else
                {
                    coverCanvas.enabled = false;
                }
            }
        }
    }

    public static void ShowLoading(Action onLoading, int loadingTextureId = -1)
    {
        onShowLoading(onLoading, loadingTextureId);
    }

    private static Action<Action, int> onShowLoading = (action, i) => { };

    private void OnShowLoadingHandler(Action action, int loadingTextureId)
    {
        loadingCover.ShowLoadingImage(action, loadingTextureId);
    }

    /// <summary>
    /// Calls OnEnable directly so the camera reference and the reset stack are refreshed even
    /// though this object persists and is never re-enabled.
    /// </summary>
    private void SceneManager_sceneLoaded(Scene arg0, LoadSceneMode arg1)
    {
        OnEnable();
    }

    #region Block Screen Event

    /// <summary>
    /// Sorting order 1000 puts the cover above every popup, stacked or unstacked; 225 gives a dark
    /// cover, and 0 gives a clear one that only blocks input.
    /// </summary>
    public void BlockScreen(bool isDark)
    {
        coverPanel.color = new Color32(0, 0, 0, (byte) (isDark ? 225 : 0));
        coverCanvas.enabled = true;
        coverCanvas.sortingLayerName = "UI";
        coverCanvas.sortingOrder = 1000;
    }

    public void DisableCoverCanvas()
    {
        coverCanvas.enabled = false;
    }

    #endregion
}
