/*
 * Exposes this object's RectTransform as a static Instance for parenting popups, assigned in Awake
 * and cleared in OnDestroy. Unlike the global GameMainCanvas, it does not require a Canvas
 * component.
 */
using UnityEngine;

namespace UI.Common.Popups
{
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
}
