using UnityEngine;

namespace Gameplay
{
    /// <summary>
    /// Holds the background cameras under the persistent GameInitialization object; the
    /// stage-switch portal turns them off while it covers the screen.
    /// </summary>
    public class BackgroundManager : MonoBehaviour
    {
        public void SetActivitiveCameraComponent(bool active)
        {
            foreach (Camera backgroundCamera in GetComponentsInChildren<Camera>())
            {
                backgroundCamera.enabled = active;
            }
        }
    }
}
