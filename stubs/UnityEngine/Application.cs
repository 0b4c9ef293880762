// Stands in for Unity's Application, Screen, Handheld, Input, KeyCode and the old WWW (no network: every request fails).
using System;
using System.IO;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Application
    {
        // The folder named by GAME_DATA_DIR, else ./userdata.
        public static string persistentDataPath
        {
            get
            {
                string d = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                d = Path.GetFullPath(string.IsNullOrEmpty(d) ? "userdata" : d);
                Directory.CreateDirectory(d);
                return d;
            }
        }

        public static bool isEditor => false;
        public static int targetFrameRate { get; set; } = -1;
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
        public static void Quit() => Engine.QuitRequested = true;

        // The old level API: a build index is the scene's registration order.
        public static void LoadLevel(int index) => Engine.LoadScene(index);
        public static int loadedLevel => Engine.active.buildIndex;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; fullScreen = fullscreen; }
        internal static void Reset() => SetResolution(1920, 1080, true);
    }

    public static class Handheld
    {
        public static void Vibrate() { }
    }

    public enum KeyCode { Escape = 27 }

    public static class Input
    {
        // True during the frame after StandIn.Engine.PressKey.
        public static bool GetKeyDown(KeyCode key) => Engine.keys.Contains(key);
    }

    public class WWW
    {
        public WWW(string url) { error = "No network: " + url; }
        public bool isDone => true;
        public string error { get; }
        public Texture2D texture => null;
    }
}
