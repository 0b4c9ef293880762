/*
 * Exposes this canvas's RectTransform as a static Instance for parenting UI; it is set in Awake
 * and cleared to null in OnDestroy.
 */
using UnityEngine;

[RequireComponent(typeof(Canvas))]
public class GameMainCanvas : MonoBehaviour
{
    public static RectTransform Instance { get; private set; }

    #region mono
    void Awake()
    {
        Instance = GetComponent<RectTransform>();
        if (Instance == null)
        {
            Debug.LogError("Cannot get Canvas Component");
        }
    }

    void OnDestroy()
    {
        Instance = null;
    }
    #endregion
}
