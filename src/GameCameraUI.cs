/*
 * Publishes this object's Camera through the static CameraUI property, which is set in Awake and
 * reset to null in OnDestroy.
 */
using UnityEngine;

public class GameCameraUI : MonoBehaviour
{
    #region singleton
    private static Camera cameraUI;
    public static Camera CameraUI
    {
        get
        {
            return cameraUI;
        }
    }

    #endregion

    #region mono
    void Awake()
    {
        cameraUI = GetComponent<Camera>();
        if (cameraUI == null)
        {
            Debug.LogError("Cannot get Camera Component!!!");
        }
    }

    void OnDestroy()
    {
        // Clears the static reference so callers see null rather than a destroyed camera.
        cameraUI = null;
    }
    #endregion
}
