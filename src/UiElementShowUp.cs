/*
 * Request object passed to ScreenCover.ShowUiElement, naming the popup, whether to show or hide
 * it, whether it joins the popup stack, and the cover darkness.
 */
using UnityEngine;

public class UiElementShowUp
{
    public UiElementShowUp(RectTransform popupTransform, bool isShow = true, bool isStack = true, float alpha = 230)
    {
        PopupTransform = popupTransform;
        isStackLayer = isStack;
        this.isShow = isShow;
        this.alpha = alpha;
    }

    public RectTransform PopupTransform { get; set; }
    public bool isShow;
    /// <summary>
    /// Cast to a byte by ScreenCover, so it should stay within 0 to 255; the default of 230 gives a
    /// mostly dark cover.
    /// </summary>
    public float alpha;
    public bool isStackLayer = true;
}
