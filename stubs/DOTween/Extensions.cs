// Stand-in for DOTween's extension classes (DG.Tweening: ShortcutExtensions, DOTweenModuleUI, DOTweenModuleSprite, TweenSettingsExtensions, TweenExtensions): the shortcuts tween the stored values of transforms and UI components.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    internal static class Lerp
    {
        internal static float Float(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        internal static Vector2 Vec2(Vector2 a, Vector2 b, float t)
        {
            return new Vector2(Float(a.x, b.x, t), Float(a.y, b.y, t));
        }

        internal static Vector3 Vec3(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(Float(a.x, b.x, t), Float(a.y, b.y, t), Float(a.z, b.z, t));
        }

        internal static Color Col(Color a, Color b, float t)
        {
            return new Color(Float(a.r, b.r, t), Float(a.g, b.g, t), Float(a.b, b.b, t), Float(a.a, b.a, t));
        }

        // Each Euler angle along its shortest way, as a rotation tween goes.
        internal static Vector3 Angles(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(a.x + Delta(a.x, b.x) * t, a.y + Delta(a.y, b.y) * t, a.z + Delta(a.z, b.z) * t);
        }

        private static float Delta(float from, float to)
        {
            float delta = (to - from) % 360f;
            if (delta > 180f)
            {
                delta -= 360f;
            }
            else if (delta < -180f)
            {
                delta += 360f;
            }
            return delta;
        }

        internal static Quaternion Quat(Quaternion a, Quaternion b, float t)
        {
            float sign = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0f ? -1f : 1f;
            float x = Float(a.x, sign * b.x, t);
            float y = Float(a.y, sign * b.y, t);
            float z = Float(a.z, sign * b.z, t);
            float w = Float(a.w, sign * b.w, t);
            float length = (float)Math.Sqrt(x * x + y * y + z * z + w * w);
            return new Quaternion(x / length, y / length, z / length, w / length);
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// Returns nothing here, while DOTween's DOKill takes a flag to complete the tweens first
        /// and returns how many were killed.
        /// </summary>
        public static void DOKill(this Component target)
        {
            DOTween.Kill(target);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return new ValueTweener<Vector3>(target, () => target.position, v => target.position = v, endValue, duration, Lerp.Vec3);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return new ValueTweener<float>(target, () => target.position.y, v =>
            {
                Vector3 p = target.position;
                target.position = new Vector3(p.x, v, p.z);
            }, endValue, duration, Lerp.Float);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return new ValueTweener<Vector3>(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, Lerp.Vec3);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return new ValueTweener<float>(target, () => target.localPosition.x, v =>
            {
                Vector3 p = target.localPosition;
                target.localPosition = new Vector3(v, p.y, p.z);
            }, endValue, duration, Lerp.Float);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return new ValueTweener<float>(target, () => target.localPosition.y, v =>
            {
                Vector3 p = target.localPosition;
                target.localPosition = new Vector3(p.x, Snap(v, snapping), p.z);
            }, endValue, duration, Lerp.Float);
        }

        // Fast goes the shortest way to the end angles; the AxisAdd modes add endValue to the start angles.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            if (mode == RotateMode.Fast)
            {
                return new ValueTweener<Vector3>(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration, Lerp.Angles);
            }
            // Every mode other than Fast adds endValue to the start values as plain Euler angles.
            // DOTween's LocalAxisAdd instead turns about the object's own axes.
            return new ValueTweener<Vector3>(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration, Lerp.Vec3,
                start => new Vector3(start.x + endValue.x, start.y + endValue.y, start.z + endValue.z));
        }

        public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            return new ValueTweener<Quaternion>(target, () => target.rotation, v => target.rotation = v, endValue, duration, Lerp.Quat);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new ValueTweener<Vector3>(target, () => target.localScale, v => target.localScale = v, endValue, duration, Lerp.Vec3);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return new ValueTweener<float>(target, () => target.localScale.x, v =>
            {
                Vector3 s = target.localScale;
                target.localScale = new Vector3(v, s.y, s.z);
            }, endValue, duration, Lerp.Float);
        }

        internal static float Snap(float value, bool snapping)
        {
            return snapping ? (float)Math.Round(value) : value;
        }

        internal static Vector2 Snap(Vector2 value, bool snapping)
        {
            return snapping ? new Vector2(Snap(value.x, true), Snap(value.y, true)) : value;
        }
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return new ValueTweener<Vector2>(target, () => target.anchoredPosition, v => target.anchoredPosition = ShortcutExtensions.Snap(v, snapping), endValue, duration, Lerp.Vec2);
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return new ValueTweener<Vector2>(target, () => target.sizeDelta, v => target.sizeDelta = ShortcutExtensions.Snap(v, snapping), endValue, duration, Lerp.Vec2);
        }

        public static Tweener DOMinSize(this LayoutElement target, Vector2 endValue, float duration)
        {
            return new ValueTweener<Vector2>(target, () => new Vector2(target.minWidth, target.minHeight), v =>
            {
                target.minWidth = v.x;
                target.minHeight = v.y;
            }, endValue, duration, Lerp.Vec2);
        }

        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            return new ValueTweener<Color>(target, () => target.color, v => target.color = v, endValue, duration, Lerp.Col);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return new ValueTweener<float>(target, () => target.alpha, v => target.alpha = v, endValue, duration, Lerp.Float);
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return Fade(target, endValue, duration);
        }

        public static Tweener DOFade(this Text target, float endValue, float duration)
        {
            return Fade(target, endValue, duration);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return new ValueTweener<float>(target, () => target.fillAmount, v => target.fillAmount = v, endValue, duration, Lerp.Float);
        }

        private static Tweener Fade(Graphic target, float endValue, float duration)
        {
            return new ValueTweener<float>(target, () => target.color.a, v =>
            {
                Color c = target.color;
                c.a = v;
                target.color = c;
            }, endValue, duration, Lerp.Float);
        }
    }

    public static class DOTweenModuleSprite
    {
        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return new ValueTweener<Color>(target, () => target.color, v => target.color = v, endValue, duration, Lerp.Col);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loopType = loopType;
            return t.SetLoops(loops);
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t)
        {
            t.DoKill();
        }

        /// <summary>
        /// Returns the tween unchanged, while DOTween's Play starts or resumes a paused tween.
        /// </summary>
        public static T Play<T>(this T t) where T : Tween
        {
            return t;
        }
    }
}
