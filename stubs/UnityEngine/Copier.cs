// Stand-in only: Instantiate's copy of a tree, and Fill, which stands in for a prefab's saved references.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine.StandIn
{
    public static partial class Engine
    {
        const BindingFlags Fields = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly Assembly stubs = typeof(Object).Assembly;

        // Copies serialized fields as Unity's serializer would; references into the copied tree point at the copies.
        internal static Object Clone(Object o)
        {
            if (!o) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var src = o.Owner;
            if (src is null)
            {
                var k = o is ScriptableObject ? ScriptableObject.CreateInstance(o.GetType()) : (Object)Activator.CreateInstance(o.GetType(), true);
                map[o] = k;
                CopyFields(o, k, map);
                k.name = o.name + "(Clone)";
                return k;
            }
            var pairs = new List<(Component, Component)>();
            var g = Tree(src, null, map, pairs);
            foreach (var (a, b) in pairs)
            {
                CopyFields(a, b, map);
                if (a is Behaviour x) ((Behaviour)b).on = x.on;
            }
            g.name = src.name + "(Clone)";
            g.tr.position = src.tr.position;
            g.tr.rotation = src.tr.rotation;
            Activate(g);
            return (Object)map[o];
        }

        static GameObject Tree(GameObject s, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var g = new GameObject(s.name, s.tr is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes) { self = s.self, layer = s.layer };
            map[s] = g;
            map[s.tr] = g.tr;
            g.tr.lp = s.tr.lp; g.tr.lr = s.tr.lr; g.tr.ls = s.tr.ls;
            if (s.tr is RectTransform r) ((RectTransform)g.tr).sizeDelta = r.sizeDelta;
            if (parent is not null) g.tr.Link(parent);
            foreach (var c in s.comps)
                if (!c.destroyed && !(c is Transform)) { var k = g.Add(c.GetType()); map[c] = k; pairs.Add((c, k)); }
            foreach (var t in s.tr.children)
                if (!t.go.destroyed) Tree(t.go, g.tr, map, pairs);
            return g;
        }

        static bool Core(Type t) => t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
            || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(ValueType);

        // Game types copy their serialized fields; stand-in types copy every field not marked [NonSerialized].
        static void CopyFields(object a, object b, Dictionary<object, object> map)
        {
            for (var t = a.GetType(); !Core(t); t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                    if (t.Assembly == stubs ? !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsLiteral : Serial.IsField(f))
                        f.SetValue(b, Copy(f.GetValue(a), map));
        }

        static object Copy(object v, Dictionary<object, object> map)
        {
            // A null field stays null in the copy here, whereas Unity's serializer fills a null
            // field of a serializable plain class with a new instance.
            if (v == null) return null;
            if (map.TryGetValue(v, out var m)) return m;
            var t = v.GetType();
            if (v is Object || v is string || t.IsValueType) return v;
            if (v is Delegate d)
            {
                Delegate r = null;
                foreach (var x in d.GetInvocationList())
                    r = Delegate.Combine(r, x.Target != null && map.TryGetValue(x.Target, out var nt) ? Delegate.CreateDelegate(x.GetType(), nt, x.Method) : x);
                return r;
            }
            if (v is Array a)
            {
                var n = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = n;
                for (int i = 0; i < a.Length; i++) n.SetValue(Copy(a.GetValue(i), map), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var l = (IList)Activator.CreateInstance(t);
                map[v] = l;
                foreach (var x in (IList)v) l.Add(Copy(x, map));
                return l;
            }
            // A value of a game type without [Serializable], or of a System type such as
            // Dictionary, is shared with the copy here, while Unity does not serialize such
            // fields, so its copy gets only what the field's initializer makes.
            if (t.Assembly != stubs && (!t.IsDefined(typeof(SerializableAttribute), false) || t.Namespace?.StartsWith("System") == true)) return v;
            var o = t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t) : RuntimeHelpers.GetUninitializedObject(t);
            // Registering the copy keeps shared references shared, so two fields that held one
            // plain object still hold one copy, while Unity serializes plain classes inline and
            // gives each field its own instance.
            map[v] = o;
            CopyFields(v, o, map);
            return o;
        }

        // Unity's serializer leaves no serialized UnityEvent (or array of them) null: a new component gets empty ones.
        internal static void NewEvents(Component c)
        {
            for (var t = c.GetType(); t.Assembly != stubs; t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                {
                    var e = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
                    if (typeof(Events.UnityEventBase).IsAssignableFrom(e) && Serial.IsField(f) && f.GetValue(c) == null)
                        f.SetValue(c, f.FieldType.IsArray ? Array.CreateInstance(e, 0) : Activator.CreateInstance(e));
                }
        }

        public static void Fill(Component c) => Fill(c, 1);

        static void Fill(Component c, int depth)
        {
            for (var t = c.GetType(); t.Assembly != stubs; t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                {
                    if (!Serial.IsField(f) || f.IsDefined(typeof(HideInInspector))) continue;
                    var v = f.GetValue(c);
                    if (v != null && !(v is Object o && !o)) continue;
                    v = Blank(f.FieldType, f.Name, c.transform, depth);
                    if (v != null) f.SetValue(c, v);
                }
        }

        static object Blank(Type t, string name, Transform parent, int depth)
        {
            if (t == typeof(string)) return "";
            if (t.IsAbstract || t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return null;
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                var g = new GameObject(name, parent is RectTransform || t == typeof(RectTransform) ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
                g.SetActive(false);
                g.tr.SetParent(parent, false);
                object r = t == typeof(GameObject) ? g : typeof(Transform).IsAssignableFrom(t) ? g.tr : g.AddComponent(t);
                if (r is MonoBehaviour m && depth < 3) Fill(m, depth + 1);
                g.SetActive(true);
                return r;
            }
            // Data assets stay null: the host sets what matters.
            if (typeof(ScriptableObject).IsAssignableFrom(t) || t.GetConstructor(Type.EmptyTypes) == null) return null;
            var v = Activator.CreateInstance(t);
            if (v is Object a) a.name = name;
            return v;
        }
    }
}
