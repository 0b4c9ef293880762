// Stands in for Unity's UnityEngine.SceneManagement: scenes are builders registered with StandIn.Engine.
using System;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        internal Scene(string name, int index) { this.name = name; buildIndex = index; }
        public string name { get; }
        public int buildIndex { get; }
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        // Loads at the end of the current frame (at once outside a frame), as Unity does.
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
        public static Scene GetActiveScene() => Engine.active;

        internal static void Raise(Scene s)
        {
            if (sceneLoaded == null) return;
            foreach (Action<Scene, LoadSceneMode> h in sceneLoaded.GetInvocationList())
                try { h(s, LoadSceneMode.Single); } catch (Exception e) { Debug.LogException(e); }
        }

        internal static void Clear() => sceneLoaded = null;
    }
}
