// Stand-in for DOTween (DG.Tweening): tweens advance linearly on the engine's frames with scaled time.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.StandIn;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
    /// <summary>
    /// Only Linear exists here, and every stub tween moves linearly; real DOTween has many eases
    /// and defaults to OutQuad, so values partway through a tween differ from the real ones.
    /// </summary>
    public enum Ease { Linear }
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { Fast }

    public abstract class Tween
    {
        const double Eps = 1e-5;
        internal object id;
        internal UnityEngine.Object target;
        internal TweenCallback onComplete;
        internal double delay, duration, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool paused, killed, started;

        internal abstract void Capture();
        internal abstract void Apply(float t);

        internal void Advance(double dt)
        {
            if (killed || paused) return;
            if (target is not null && target == null) { killed = true; return; }
            if (delay > 0) { delay -= dt; if (delay > Eps) return; dt = -delay; delay = 0; }
            elapsed += dt;
            if (loops >= 0 && elapsed >= duration * loops - Eps || duration <= 0) { Finish(); return; }
            int cycle = (int)(elapsed / duration);
            double t = elapsed / duration - cycle;
            Set(loopType == LoopType.Yoyo && cycle % 2 == 1 ? 1 - t : t);
        }

        internal void Finish()
        {
            Set(loopType == LoopType.Yoyo && loops > 0 && loops % 2 == 0 ? 0 : 1);
            killed = true;
            onComplete?.Invoke();
        }

        void Set(double t)
        {
            if (!started) { started = true; Capture(); }
            Apply((float)t);
        }
    }

    public abstract class Tweener : Tween
    {
        internal abstract void ReverseFrom();
    }

    public static class DOTween
    {
        static readonly List<Tween> active = new List<Tween>();

        static DOTween()
        {
            Engine.Ticked += dt =>
            {
                // An error in a tween's getter, setter or callback kills that tween only, as in DOTween's safe mode.
                foreach (var t in active.ToArray())
                    try { t.Advance(dt); } catch (Exception e) { t.killed = true; Debug.LogException(e); }
                active.RemoveAll(t => t.killed);
            };
            Engine.Resetting += () =>
            {
                foreach (var t in active) t.killed = true;
                active.Clear();
            };
        }

        /// <summary>
        /// Does nothing in this stub, because the static constructor already hooks the frame tick;
        /// real DOTween.Init sets up its update component and settings.
        /// </summary>
        public static void Init() { }

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => Make<float, FloatOptions>(null, getter, setter, endValue, duration, Lerp);

        public static TweenerCore<int, int, NoOptions> To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
            => Make<int, NoOptions>(null, getter, setter, endValue, duration, (a, b, t) => (int)Math.Round(a + (b - a) * (double)t));

        public static int Play(object id)
        {
            int n = 0;
            foreach (var t in active)
                if (!t.killed && t.paused && Equals(t.id, id)) { t.paused = false; n++; }
            return n;
        }

        internal static int PauseTarget(UnityEngine.Object target)
        {
            int n = 0;
            foreach (var t in active)
                if (!t.killed && !t.paused && ReferenceEquals(t.target, target)) { t.paused = true; n++; }
            return n;
        }

        internal static TweenerCore<T, T, O> Make<T, O>(UnityEngine.Object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp) where O : struct
        {
            var t = new TweenerCore<T, T, O>(getter, setter, endValue, lerp) { target = target, duration = duration };
            active.Add(t);
            return t;
        }

        internal static float Lerp(float a, float b, float t) => a + (b - a) * t;
        internal static Vector3 Lerp(Vector3 a, Vector3 b, float t) => new Vector3(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t), Lerp(a.z, b.z, t));
        internal static Color Lerp(Color a, Color b, float t) => new Color(Lerp(a.r, b.r, t), Lerp(a.g, b.g, t), Lerp(a.b, b.b, t), Lerp(a.a, b.a, t));
    }
}

namespace DG.Tweening.Core
{
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        readonly DOGetter<T1> getter;
        readonly DOSetter<T1> setter;
        readonly Func<T1, T1, float, T1> lerp;
        T1 startValue, endValue;

        internal TweenerCore(DOGetter<T1> getter, DOSetter<T1> setter, T1 endValue, Func<T1, T1, float, T1> lerp)
        {
            this.getter = getter; this.setter = setter; this.endValue = endValue; this.lerp = lerp;
        }

        internal override void Capture() => startValue = getter();
        internal override void Apply(float t) => setter(lerp(startValue, endValue, t));

        internal override void ReverseFrom()
        {
            startValue = endValue;
            endValue = getter();
            started = true;
            setter(startValue);
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions { }
    public struct NoOptions { }
}
