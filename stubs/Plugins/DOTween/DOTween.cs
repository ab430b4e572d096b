// DOTween stand-in: the DOTween entry points (sequences, generic To tweens) and the lerps the tweens use.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Sequence Sequence()
        {
            return new Sequence();
        }

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            TweenerCore<float, float, FloatOptions> tween = null;
            tween = new TweenerCore<float, float, FloatOptions>(null, getter, setter, endValue, duration,
                (a, b, t) => tween.plugOptions.snapping ? (float)Math.Round(Lerp(a, b, t)) : Lerp(a, b, t));
            return tween;
        }

        public static TweenerCore<int, int, NoOptions> To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return new TweenerCore<int, int, NoOptions>(null, getter, setter, endValue, duration,
                (a, b, t) => (int)Math.Round(Lerp(a, b, t)));
        }

        public static TweenerCore<Color, Color, ColorOptions> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return new TweenerCore<Color, Color, ColorOptions>(null, getter, setter, endValue, duration, Lerp);
        }

        // Unclamped lerps: Back eases overshoot past the end and Incremental loops go beyond it.
        internal static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        internal static Vector2 Lerp(Vector2 a, Vector2 b, float t)
        {
            return new Vector2(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t));
        }

        internal static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t), Lerp(a.z, b.z, t));
        }

        internal static Color Lerp(Color a, Color b, float t)
        {
            return new Color(Lerp(a.r, b.r, t), Lerp(a.g, b.g, t), Lerp(a.b, b.b, t), Lerp(a.a, b.a, t));
        }

        /// <summary>A float tween of a target's property, as the shortcuts make them.</summary>
        internal static Tweener Float(object target, DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration, bool snapping = false)
        {
            return new TweenerCore<float, float, FloatOptions>(target, getter, setter, endValue, duration,
                (a, b, t) => snapping ? (float)Math.Round(Lerp(a, b, t)) : Lerp(a, b, t));
        }

        /// <summary>A tween of a colour's alpha only.</summary>
        internal static Tweener Alpha(object target, DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return Float(target, () => getter().a, a =>
            {
                var color = getter();
                color.a = a;
                setter(color);
            }, endValue, duration);
        }
    }
}
