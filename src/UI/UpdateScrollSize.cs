using UnityEngine;

namespace UIControlder
{
    /// <summary>
    /// Sits on a vertical scroll content and sizes it to its active rows, so the scroll view spans
    /// exactly the rows shown.
    /// </summary>
    public class UpdateScrollSize : MonoBehaviour
    {
        [SerializeField]
        private float spacing;
        [SerializeField]
        private float padding;

        /// <summary>
        /// Height = padding + each active row's height + spacing between rows. Every caller passes
        /// false for resetPosition, so the scroll position is kept.
        /// </summary>
        public void UpdateVerticleLayout(bool resetPosition)
        {
            var content = (RectTransform) transform;
            float height = padding;
            int rows = 0;
            foreach (Transform child in content)
            {
                var row = child as RectTransform;
                if (row == null || !row.gameObject.activeSelf) continue;
                height += row.rect.height + (rows++ > 0 ? spacing : 0f);
            }

            content.sizeDelta = new Vector2(content.sizeDelta.x, height);
        }
    }
}
