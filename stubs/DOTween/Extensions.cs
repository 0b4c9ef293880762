// Stand-in for DOTween's settings, control and shortcut extensions (DG.Tweening): the members src/ calls.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onComplete = action; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { if (t != null) t.delay = delay; return t; }
        /// <summary>
        /// The ease argument is ignored in this stub, unlike DOTween, which applies the chosen
        /// easing to the tween's progress.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween => t;
        public static T SetId<T>(this T t, object id) where T : Tween { if (t != null) t.id = id; return t; }
        public static T From<T>(this T t) where T : Tweener { t?.ReverseFrom(); return t; }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t != null) { t.loops = loops < 0 ? -1 : System.Math.Max(1, loops); t.loopType = loopType; }
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || t.killed) return;
            if (complete) t.Finish();
            t.killed = true;
        }

        public static void Complete(this Tween t) => t.Kill(true);
        public static T Play<T>(this T t) where T : Tween { if (t != null) t.paused = false; return t; }
        public static T Pause<T>(this T t) where T : Tween { if (t != null) t.paused = true; return t; }
    }

    public static class ShortcutExtensions
    {
        static TweenerCore<Vector3, Vector3, NoOptions> VectorTween(Object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 end, float duration)
            => DOTween.Make<Vector3, NoOptions>(target, getter, setter, end, duration, DOTween.Lerp);

        static TweenerCore<float, float, FloatOptions> FloatTween(Object target, DOGetter<float> getter, DOSetter<float> setter, float end, float duration)
            => DOTween.Make<float, FloatOptions>(target, getter, setter, end, duration, DOTween.Lerp);

        static float Angle(float a, float b, float t) => a + (((b - a) % 360 + 540) % 360 - 180) * t;

        public static TweenerCore<Vector3, Vector3, NoOptions> DOMove(this Transform t, Vector3 endValue, float duration)
            => VectorTween(t, () => t.position, v => t.position = v, endValue, duration);

        public static TweenerCore<float, float, FloatOptions> DOMoveY(this Transform t, float endValue, float duration)
            => FloatTween(t, () => t.position.y, y => { var p = t.position; p.y = y; t.position = p; }, endValue, duration);

        public static TweenerCore<Vector3, Vector3, NoOptions> DOLocalMove(this Transform t, Vector3 endValue, float duration)
            => VectorTween(t, () => t.localPosition, v => t.localPosition = v, endValue, duration);

        public static TweenerCore<float, float, FloatOptions> DOLocalMoveX(this Transform t, float endValue, float duration)
            => FloatTween(t, () => t.localPosition.x, x => { var p = t.localPosition; p.x = x; t.localPosition = p; }, endValue, duration);

        public static TweenerCore<float, float, FloatOptions> DOLocalMoveY(this Transform t, float endValue, float duration)
            => FloatTween(t, () => t.localPosition.y, y => { var p = t.localPosition; p.y = y; t.localPosition = p; }, endValue, duration);

        // Fast turns each axis the short way round.
        public static TweenerCore<Vector3, Vector3, NoOptions> DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => DOTween.Make<Vector3, NoOptions>(t, () => t.localEulerAngles, v => t.localEulerAngles = v, endValue, duration,
                (a, b, k) => new Vector3(Angle(a.x, b.x, k), Angle(a.y, b.y, k), Angle(a.z, b.z, k)));

        public static TweenerCore<Vector3, Vector3, NoOptions> DOScale(this Transform t, Vector3 endValue, float duration)
            => VectorTween(t, () => t.localScale, v => t.localScale = v, endValue, duration);

        public static TweenerCore<Vector3, Vector3, NoOptions> DOScale(this Transform t, float endValue, float duration)
            => t.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static TweenerCore<float, float, FloatOptions> DOScaleY(this Transform t, float endValue, float duration)
            => FloatTween(t, () => t.localScale.y, y => { var s = t.localScale; s.y = y; t.localScale = s; }, endValue, duration);

        public static int DOPause(this Component target) => DOTween.PauseTarget(target);

        public static TweenerCore<float, float, FloatOptions> DOFade(this CanvasGroup g, float endValue, float duration)
            => FloatTween(g, () => g.alpha, a => g.alpha = a, endValue, duration);

        public static TweenerCore<float, float, FloatOptions> DOFade(this Image i, float endValue, float duration)
            => FloatTween(i, () => i.color.a, a => { var c = i.color; c.a = a; i.color = c; }, endValue, duration);

        public static TweenerCore<float, float, FloatOptions> DOFade(this SpriteRenderer r, float endValue, float duration)
            => FloatTween(r, () => r.color.a, a => { var c = r.color; c.a = a; r.color = c; }, endValue, duration);

        public static TweenerCore<float, float, FloatOptions> DOFillAmount(this Image i, float endValue, float duration)
            => FloatTween(i, () => i.fillAmount, f => i.fillAmount = f, endValue, duration);

        public static TweenerCore<Color, Color, NoOptions> DOColor(this Text text, Color endValue, float duration)
            => DOTween.Make<Color, NoOptions>(text, () => text.color, c => text.color = c, endValue, duration, DOTween.Lerp);
    }
}
