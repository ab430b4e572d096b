// DOTween stand-in: getter/setter tweeners, their options, and the hidden driver that advances tweens each frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions
    {
        public bool snapping;
    }

    public struct ColorOptions
    {
    }

    public struct NoOptions
    {
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>
    /// A tween over a getter and a setter: the start is read from the getter when it first plays, and each frame
    /// the setter gets <c>evaluate(start, end, fraction)</c>. Incremental loops pass the loop index plus the
    /// fraction, which an unclamped lerp turns into the offset of the earlier loops.
    /// </summary>
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        internal readonly DOGetter<T1> getter;
        internal readonly DOSetter<T1> setter;
        internal readonly T2 endValue;
        internal readonly Func<T1, T2, float, T1> evaluate;
        internal T1 startValue;
        internal TPlugOptions plugOptions;

        internal TweenerCore(object target, DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration, Func<T1, T2, float, T1> evaluate)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.evaluate = evaluate;
        }

        internal override void Startup()
        {
            startValue = getter();
        }

        internal override void Apply(float easedFraction, int loop)
        {
            setter(evaluate(startValue, endValue, loopType == LoopType.Incremental ? loop + easedFraction : easedFraction));
        }
    }

    /// <summary>Keeps the top-level tweens and advances them from the driver's Update and LateUpdate.</summary>
    internal static class TweenManager
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static DOTweenComponent driver;

        internal static void Add(Tween tween)
        {
            if (driver == null)
            {
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                driver = go.AddComponent<DOTweenComponent>();
            }
            tweens.Add(tween);
        }

        internal static void Update(UpdateType updateType)
        {
            foreach (var tween in tweens.ToArray())
            {
                if (!tween.active || tween.parent != null || tween.updateType != updateType) continue;
                if (tween.TargetDestroyed)
                {
                    tween.KillNow(false);
                    continue;
                }
                try
                {
                    tween.Advance(tween.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    tween.KillNow(false);
                }
            }
            tweens.RemoveAll(t => !t.active || t.parent != null);
        }

        /// <summary>The driver dies with everything else (e.g. the player loop's Reset between tests): its tweens end silently.</summary>
        internal static void DriverDestroyed(DOTweenComponent component)
        {
            if (!ReferenceEquals(component, driver)) return;
            driver = null;
            foreach (var tween in tweens.ToArray())
            {
                if (tween.active) tween.KillNow(false);
            }
            tweens.Clear();
        }
    }

    /// <summary>The hidden behaviour on the "[DOTween]" object, made when the first tween is.</summary>
    internal sealed class DOTweenComponent : MonoBehaviour
    {
        private void Update()
        {
            TweenManager.Update(UpdateType.Normal);
        }

        private void LateUpdate()
        {
            TweenManager.Update(UpdateType.Late);
        }

        private void OnDestroy()
        {
            TweenManager.DriverDestroyed(this);
        }
    }
}
