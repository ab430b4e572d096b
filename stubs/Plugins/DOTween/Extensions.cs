// DOTween stand-in: the settings (ease, loops, update, callbacks, sequence building) and control of tweens.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        /// <summary>
        /// Like the other setters here, this checks only for null, so a killed tween still takes
        /// the setting; the library leaves a tween that is no longer active unchanged.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null) t.easeType = ease;
            return t;
        }

        /// <summary>Loops -1 repeat forever.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t != null && !t.started)
            {
                t.loops = loops == 0 ? 1 : loops < 0 ? -1 : loops;
                t.loopType = loopType;
            }
            return t;
        }

        /// <summary>Late tweens advance in LateUpdate; independent ones with unscaled time.</summary>
        public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate = false) where T : Tween
        {
            if (t != null)
            {
                t.updateType = updateType;
                t.isIndependentUpdate = isIndependentUpdate;
            }
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onStart = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onUpdate = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onComplete = action;
            return t;
        }

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onKill = action;
            return t;
        }

        /// <summary>Snapping rounds the tweened value to whole numbers.</summary>
        public static Tweener SetOptions(this TweenerCore<float, float, FloatOptions> t, bool snapping)
        {
            if (t != null) t.plugOptions.snapping = snapping;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            if (s != null && s.active && !s.started) s.AddAfter(t);
            return s;
        }

        public static Sequence Join(this Sequence s, Tween t)
        {
            if (s != null && s.active && !s.started) s.AddJoined(t);
            return s;
        }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            if (s != null && s.active && !s.started) s.Add(t, atPosition);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            if (s != null && s.active && !s.started) s.AddIntervalAfter(interval);
            return s;
        }

        public static Sequence PrependInterval(this Sequence s, float interval)
        {
            if (s != null && s.active && !s.started) s.AddIntervalBefore(interval);
            return s;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Kill(true) completes the tween first (OnComplete fires); Kill() raises only OnKill.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t != null) t.KillTween(complete);
        }

        public static void Complete(this Tween t)
        {
            if (t != null) t.CompleteNow();
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t.active && t.parent == null) t.playing = true;
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null && t.active && t.parent == null) t.playing = false;
            return t;
        }

        public static bool IsActive(this Tween t)
        {
            return t != null && t.active;
        }

        public static bool IsPlaying(this Tween t)
        {
            return t != null && t.active && t.playing && !t.complete;
        }

        /// <summary>
        /// A tween that completed and was then killed reports true here, and null gives false; the
        /// library reports false for any tween that is no longer active.
        /// </summary>
        public static bool IsComplete(this Tween t)
        {
            return t != null && t.complete;
        }
    }
}
