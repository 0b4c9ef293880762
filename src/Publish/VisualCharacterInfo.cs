using UnityEngine;

namespace Publish
{
    /// <summary>
    /// A hero icon's selected and locked marks in the hero shop.
    /// </summary>
    [System.Serializable]
    public class VisualCharacterInfo
    {
        public GameObject iconSelected;
        public GameObject iconLock;
    }
}
