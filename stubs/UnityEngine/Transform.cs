// Stands in for Unity's Transform and RectTransform: a parent/child tree with local position, rotation and scale.
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 lp, ls = Vector3.one;
        internal Quaternion lr = Quaternion.identity;

        public Transform parent { get => parentT; set => SetParent(value, true); }
        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentT)) return;
            Vector3 wp = position, s = Lossy();
            Quaternion wr = rotation;
            bool was = go.activeInHierarchy;
            Link(p);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                Vector3 ps = p is null ? Vector3.one : p.Lossy();
                ls = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
            }
            Engine.ActiveChanged(go, was);
        }

        internal void Link(Transform p)
        {
            if (parentT is not null) parentT.children.Remove(this); else Engine.roots.Remove(go);
            parentT = p;
            if (p is not null) p.children.Add(this); else if (!go.asset) Engine.roots.Add(go);
        }

        // Swaps this Transform for a RectTransform in the same place (AddComponent<RectTransform>).
        internal void Replace()
        {
            var n = new RectTransform { go = go, parentT = parentT, lp = lp, lr = lr, ls = ls };
            n.children.AddRange(children);
            foreach (var c in children) c.parentT = n;
            var sib = parentT is null ? null : parentT.children;
            if (sib != null) sib[sib.IndexOf(this)] = n;
            go.comps[go.comps.IndexOf(this)] = n;
            go.tr = n;
            destroyed = true;
        }

        static float Div(float a, float b) => b == 0 ? 0 : a / b;
        static Vector3 Mul(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        /// <summary>
        /// Scales multiply axis by axis and ignore rotation, while Unity's lossyScale comes from
        /// the world matrix, so the two differ under a rotated parent with non-uniform scale.
        /// </summary>
        internal Vector3 Lossy() => parentT is null ? ls : Mul(parentT.Lossy(), ls);

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = lp + lr * Mul(ls, p);
            return parentT is null ? v : parentT.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(lr) * ((parentT is null ? p : parentT.InverseTransformPoint(p)) - lp);
            return new Vector3(Div(v.x, ls.x), Div(v.y, ls.y), Div(v.z, ls.z));
        }

        public Vector3 position
        {
            get => parentT is null ? lp : parentT.TransformPoint(lp);
            set => lp = parentT is null ? value : parentT.InverseTransformPoint(value);
        }
        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion rotation
        {
            get => parentT is null ? lr : parentT.rotation * lr;
            set => lr = parentT is null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }
        public Quaternion localRotation { get => lr; set => lr = value; }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 right => rotation * Vector3.right;

        // Moves along the object's own axes, as Unity's default Space.Self.
        public void Translate(Vector3 translation) => position += rotation * translation;

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public int GetSiblingIndex() => parentT is null ? Engine.roots.IndexOf(go) : parentT.children.IndexOf(this);
        /// <summary>
        /// This enumerates a copy of the children, so reparenting them inside a foreach skips none,
        /// while Unity's enumerator reads the live child list by index.
        /// </summary>
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        // A relative path "A/B"; inactive children are found too.
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var s in n.Split('/'))
                if ((t = t.children.Find(c => !c.destroyed && c.go.name == s)) is null) return null;
            return t;
        }
    }

    // Anchors and pivot are taken as centred: the anchored position is the local position.
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
        public Vector3 anchoredPosition3D { get => lp; set => lp = value; }
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }
}
