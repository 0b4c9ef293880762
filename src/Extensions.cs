using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Transform helper that BasePopup calls without an import.
/// </summary>
public static class TransformExtensions
{
    /// <summary>
    /// The transform of a UI object is its RectTransform.
    /// </summary>
    public static RectTransform rectTransform(this Transform transform)
    {
        return transform as RectTransform;
    }
}

namespace Extensions
{
    /// <summary>
    /// Helpers for UI containers whose children are pooled rows or popups.
    /// </summary>
    public static class RectTransformExtensions
    {
        /// <summary>
        /// The T of each direct child that has one, in sibling order; empty when none has.
        /// </summary>
        public static List<T> GetListComponent<T>(this RectTransform container)
        {
            List<T> list = new List<T>();
            for (int i = 0; i < container.childCount; i++)
            {
                T component = container.GetChild(i).GetComponent<T>();
                if (component != null)
                {
                    list.Add(component);
                }
            }

            return list;
        }

        /// <summary>
        /// Puts the object under parent at the parent's origin, unrotated and at scale 1.
        /// </summary>
        public static void SetParentAndResetTransform(this RectTransform rectTransform, RectTransform parent)
        {
            rectTransform.SetParent(parent, false);
            rectTransform.localPosition = Vector3.zero;
            rectTransform.localRotation = Quaternion.identity;
            rectTransform.localScale = Vector3.one;
        }
    }
}
