// Stands in for Unity's Resources and ScriptableObject: registered prefabs, JSON data assets, blank art.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        // A prefab is built once, as an asset that gets no messages, and handed out for Instantiate.
        // A data asset is Resources/<path>.json; an untyped load names its class in "m_Script".
        public static Object Load(string path, Type type)
        {
            if (Engine.prefabs.TryGetValue(path, out var build) && (type.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(type)))
            {
                var g = (GameObject)Get("P" + path, () =>
                {
                    Engine.building++;
                    try { return build(); }
                    finally { Engine.building--; }
                });
                return type.IsAssignableFrom(typeof(GameObject)) ? g : g.GetComponent(type);
            }
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (type.IsAssignableFrom(typeof(ScriptableObject)) || typeof(ScriptableObject).IsAssignableFrom(type))
            {
                if (!File.Exists(file)) return null;
                var o = Get("S" + path, () =>
                {
                    string json = File.ReadAllText(file);
                    var t = type.IsAbstract || type == typeof(ScriptableObject) || type == typeof(Object) ? Script((string)JObject.Parse(json)["m_Script"]) : type;
                    if (t == null) return null;
                    var so = ScriptableObject.CreateInstance(t);
                    JsonUtility.FromJsonOverwrite(json, so);
                    so.name = Path.GetFileName(path);
                    return so;
                });
                return type.IsInstanceOfType(o) ? o : null;
            }
            // Unlike Unity, which returns null when no asset exists at the path, this makes a
            // blank instance for any path of any other concrete type with a parameterless
            // constructor, such as art.
            if (type.IsAbstract || typeof(GameObject).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type) || type.GetConstructor(Type.EmptyTypes) == null) return null;
            return Get("A" + type + path, () => { var a = (Object)Activator.CreateInstance(type); a.name = Path.GetFileName(path); return a; });
        }

        /// <summary>
        /// This does nothing here, while Unity frees the asset's memory so that a later Load reads
        /// it again.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }

        static Object Get(string key, Func<Object> make)
        {
            if (!cache.TryGetValue(key, out var o)) cache[key] = o = make();
            return o;
        }

        static Type Script(string name) =>
            name == null ? null : AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null);

        internal static void Clear()
        {
            foreach (var o in cache.Values) if (o is not null) Engine.Mark(o);
            cache.Clear();
        }
    }
}
