// Stands in for Unity's UnityEngine.Object: name, null tests that see destroyed objects, Instantiate, Destroy, Find.
using System;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Object
    {
        string n;
        internal bool destroyed;

        public string name
        {
            get => this is Component c ? c.go?.n : n;
            set { if (this is Component c) c.go.n = value; else n = value; }
        }

        public override string ToString() => $"{name} ({GetType().Name})";
        internal GameObject Owner => this as GameObject ?? (this as Component)?.go;

        static bool Alive(Object o) => o is not null && !o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool x = !Alive(a), y = !Alive(b);
            // Two destroyed objects compare equal in this stub, unlike Unity, where two distinct
            // destroyed objects are still compared by instance and differ.
            return x || y ? x && y : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);

        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original);
        public static void Destroy(Object obj) => Engine.Destroy(obj);

        // Kept only when it is (or sits on) a scene root, as in Unity.
        public static void DontDestroyOnLoad(Object target)
        {
            var g = target?.Owner;
            if (g is not null) g.keep = true;
        }

        public static Object FindObjectOfType(Type type) => Engine.ActiveComponents<Component>().Find(type.IsInstanceOfType);
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
    }
}
