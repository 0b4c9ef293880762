// Stands in for Unity's GameObject: components, active state, layer and Find by path.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal Transform tr;
        internal bool self = true, asset, keep, gone;
        internal event Action Destroying;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            asset = Engine.building > 0;
            tr = (Transform)Add(Array.IndexOf(components, typeof(RectTransform)) >= 0 ? typeof(RectTransform) : typeof(Transform));
            if (!asset) Engine.roots.Add(this);
            foreach (var t in components) AddComponent(t);
        }

        public Transform transform => tr;
        public GameObject gameObject => this;
        /// <summary>
        /// Any int is stored, while Unity rejects a layer outside 0 to 31 with an error.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf => self;
        public bool activeInHierarchy => self && (tr.parentT is null || tr.parentT.go.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (self == value) return;
            bool was = activeInHierarchy;
            self = value;
            Engine.ActiveChanged(this, was);
        }

        public T GetComponent<T>()
        {
            foreach (var c in comps) if (!c.destroyed && c is T t) return t;
            return default;
        }

        public Component GetComponent(Type type) => comps.Find(c => !c.destroyed && type.IsInstanceOfType(c));

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var l = new List<T>();
            Collect(l, includeInactive, true);
            return l.Count > 0 ? l[0] : default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var l = new List<T>();
            Collect(l, includeInactive, false);
            return l.ToArray();
        }

        void Collect<T>(List<T> l, bool inactive, bool first)
        {
            if (destroyed || !inactive && !activeInHierarchy) return;
            foreach (var c in comps)
                if (!c.destroyed && c is T t) { l.Add(t); if (first) return; }
            foreach (var ch in tr.children) { ch.go.Collect(l, inactive, first); if (first && l.Count > 0) return; }
        }

        public T GetComponentInParent<T>()
        {
            // Unlike Unity's GetComponentInParent, which by default skips inactive objects, this
            // walk checks every ancestor whether it is active or not.
            for (var t = tr; t is not null; t = t.parentT)
            {
                var c = t.go.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            // Unity adds what [RequireComponent] names first; a RectTransform replaces the Transform,
            // and UI components and Canvas bring one.
            for (var u = type; u != null && !(tr is RectTransform); u = u.BaseType)
                if (u.Namespace == "UnityEngine.UI" || u == typeof(Canvas)) tr.Replace();
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var need in new[] { r.m_Type0, r.m_Type1 })
                    if (need != null && GetComponent(need) == null) AddComponent(need);
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(tr is RectTransform)) tr.Replace();
                return tr;
            }
            var c = Add(type);
            Engine.NewEvents(c);
            if (c is MonoBehaviour b && !asset && Engine.suspend == 0 && activeInHierarchy) Engine.Wake(b);
            return c;
        }

        internal Component Add(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            comps.Add(c);
            return c;
        }

        internal void RaiseDestroying() => Destroying?.Invoke();

        // A path "A/B/C" starts at any active object named A; only active objects are found.
        public static GameObject Find(string name)
        {
            var p = name.TrimStart('/').Split('/');
            foreach (var r in Engine.roots.ToArray())
            {
                var g = Search(r, p);
                if (g is not null) return g;
            }
            return null;
        }

        static GameObject Search(GameObject g, string[] p)
        {
            if (g.destroyed || !g.self) return null;
            var m = Match(g, p, 0);
            if (m is not null) return m;
            foreach (var c in g.tr.children)
                if ((m = Search(c.go, p)) is not null) return m;
            return null;
        }

        static GameObject Match(GameObject g, string[] p, int i)
        {
            if (g.destroyed || !g.self || g.name != p[i]) return null;
            if (i == p.Length - 1) return g;
            foreach (var c in g.tr.children)
            {
                var m = Match(c.go, p, i + 1);
                if (m is not null) return m;
            }
            return null;
        }
    }
}
