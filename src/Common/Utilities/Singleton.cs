using UnityEngine;

namespace Common.Utilities
{
    /// <summary>
    /// Base of a component that has one live instance. Instance finds it in the loaded scenes, or
    /// makes a new GameObject carrying it and keeps that across scene loads. Nothing here relies
    /// on Awake, since subclasses declare their own.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                // A destroyed instance compares equal to null, so it is looked up or made again.
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                    if (instance == null)
                    {
                        GameObject singleton = new GameObject(typeof(T).Name);
                        instance = singleton.AddComponent<T>();
                        DontDestroyOnLoad(singleton);
                    }
                }

                return instance;
            }
        }
    }
}
