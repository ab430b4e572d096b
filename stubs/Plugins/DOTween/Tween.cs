// DOTween stand-in: tweens that really move their targets each frame (timing, ease, loops, callbacks, sequences).
using System;
using System.Collections.Generic;
using DG.Tweening.Core;

namespace DG.Tweening
{
    /// <summary>
    /// The timing of every tween: it moves from 0 to its duration (times its loops) as frames advance it, applies
    /// the eased fraction to its value and raises its callbacks. A tween nested in a sequence is advanced by the
    /// sequence only.
    /// </summary>
    public abstract class Tween
    {
        public TweenCallback onUpdate;
        public TweenCallback onComplete;
        public TweenCallback onKill;
        internal TweenCallback onStart;

        internal object target;
        internal float duration;
        internal Ease easeType;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal UpdateType updateType = UpdateType.Normal;
        internal bool isIndependentUpdate;
        internal Sequence parent;

        internal bool active = true;
        internal bool playing = true;
        internal bool complete;
        internal bool started;
        internal float elapsed;

        protected Tween(Ease defaultEase)
        {
            easeType = defaultEase;
            TweenManager.Add(this);
        }

        /// <summary>The time the tween takes over all its loops (one loop when the loops are infinite).</summary>
        internal float FullDuration
        {
            get { return loops > 1 ? duration * loops : duration; }
        }

        internal bool TargetDestroyed
        {
            get { return target is UnityEngine.Object unityObject && unityObject == null; }
        }

        /// <summary>Reads the start values; called once, when the tween first plays.</summary>
        internal abstract void Startup();

        /// <summary>Writes the value at the eased fraction of the loop with the given index.</summary>
        internal abstract void Apply(float easedFraction, int loop);

        /// <summary>Puts the tween back at its start without callbacks (a sequence restarting a loop).</summary>
        internal virtual void Rewind()
        {
            if (!started) return;
            complete = false;
            elapsed = 0f;
            Apply(0f, 0);
        }

        /// <summary>Moves to the given time since the start (or to the end), raising OnStart, OnUpdate and OnComplete.</summary>
        internal void Goto(float time, bool toEnd)
        {
            if (!started)
            {
                started = true;
                Startup();
                Fire(onStart);
                if (!active) return;
            }
            var infinite = loops < 0;
            var end = toEnd || !(duration > 0f) || (!infinite && time >= FullDuration);
            int loop;
            float fraction;
            if (end)
            {
                loop = infinite ? 0 : Math.Max(loops, 1) - 1;
                fraction = 1f;
                elapsed = infinite ? duration : FullDuration;
            }
            else
            {
                elapsed = Math.Max(time, 0f);
                loop = (int)(elapsed / duration);
                fraction = Math.Min((elapsed - loop * duration) / duration, 1f);
            }
            if (loopType == LoopType.Yoyo && loop % 2 == 1) fraction = 1f - fraction;
            Apply(fraction >= 1f ? 1f : fraction <= 0f ? 0f : EaseFunctions.Evaluate(easeType, fraction), loop);
            Fire(onUpdate);
            if (end && active && !complete)
            {
                complete = true;
                Fire(onComplete);
            }
        }

        /// <summary>One frame of a top-level tween; at its end it is killed (auto-kill), raising OnKill.</summary>
        internal void Advance(float deltaTime)
        {
            if (!active || !playing || complete || parent != null) return;
            Goto(elapsed + deltaTime, false);
            if (complete && active) KillNow(true);
        }

        internal void CompleteNow()
        {
            if (!active || complete || parent != null) return;
            Goto(elapsed, true);
            if (complete && active) KillNow(true);
        }

        internal void KillTween(bool completeFirst)
        {
            if (!active || parent != null) return;
            if (completeFirst) CompleteNow();
            if (active) KillNow(true);
        }

        /// <summary>Ends the tween, raising OnKill (its nested tweens' first) unless it dies silently.</summary>
        internal virtual void KillNow(bool withCallbacks)
        {
            active = false;
            playing = false;
            if (withCallbacks) Fire(onKill);
        }

        internal static void Fire(TweenCallback callback)
        {
            if (callback == null) return;
            try
            {
                callback();
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
            }
        }
    }

    public abstract class Tweener : Tween
    {
        protected Tweener() : base(Ease.OutQuad)
        {
        }
    }

    /// <summary>
    /// Tweens placed on a timeline: Append after everything so far, Join at the start of the previous one,
    /// Insert at a time. The sequence's own ease maps its time; each nested tween keeps its own ease.
    /// </summary>
    public sealed class Sequence : Tween
    {
        private readonly List<KeyValuePair<float, Tween>> items = new List<KeyValuePair<float, Tween>>();
        private float lastStart;
        private int currentLoop;

        internal Sequence() : base(Ease.Linear)
        {
        }

        internal void Add(Tween tween, float at)
        {
            if (tween == null || tween == this || !tween.active || tween.parent != null) return;
            tween.parent = this;
            var index = items.Count;
            while (index > 0 && items[index - 1].Key > at) index--;
            items.Insert(index, new KeyValuePair<float, Tween>(at, tween));
            lastStart = at;
            duration = Math.Max(duration, at + tween.FullDuration);
        }

        internal void AddAfter(Tween tween)
        {
            Add(tween, duration);
        }

        internal void AddJoined(Tween tween)
        {
            Add(tween, lastStart);
        }

        internal void AddIntervalAfter(float interval)
        {
            duration += interval;
        }

        internal void AddIntervalBefore(float interval)
        {
            for (var i = 0; i < items.Count; i++) items[i] = new KeyValuePair<float, Tween>(items[i].Key + interval, items[i].Value);
            lastStart += interval;
            duration += interval;
        }

        internal override void Startup()
        {
        }

        internal override void Apply(float easedFraction, int loop)
        {
            if (loop != currentLoop)
            {
                // The rest of the loop just left is played out first, so its nested tweens end and call back.
                if (loop > currentLoop) Seek(loopType == LoopType.Yoyo && currentLoop % 2 == 1 ? 0f : duration);
                currentLoop = loop;
                if (loopType != LoopType.Yoyo) Rewind();
            }
            Seek(easedFraction * duration);
        }

        private void Seek(float position)
        {
            foreach (var item in items.ToArray())
            {
                var tween = item.Value;
                if (!active) return;
                if (!tween.active) continue;
                if (tween.TargetDestroyed)
                {
                    tween.KillNow(false);
                    continue;
                }
                var local = position - item.Key;
                if (local < 0f)
                {
                    if (tween.started && tween.elapsed > 0f) tween.Goto(0f, false);
                    continue;
                }
                var full = tween.FullDuration;
                if (local >= full)
                {
                    if (!tween.complete || tween.elapsed < full) tween.Goto(full, true);
                    continue;
                }
                tween.Goto(local, false);
            }
        }

        internal override void Rewind()
        {
            for (var i = items.Count - 1; i >= 0; i--) items[i].Value.Rewind();
            complete = false;
        }

        internal override void KillNow(bool withCallbacks)
        {
            foreach (var item in items)
            {
                if (item.Value.active) item.Value.KillNow(withCallbacks);
            }
            base.KillNow(withCallbacks);
        }
    }

    /// <summary>Ease curves over a fraction of 0..1 (Back overshoots, Bounce rebounds); others ease as OutQuad.</summary>
    internal static class EaseFunctions
    {
        private const float Overshoot = 1.70158f;

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InQuad:
                    return t * t;
                case Ease.InOutQuad:
                    return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                case Ease.InBack:
                    return t * t * ((Overshoot + 1f) * t - Overshoot);
                case Ease.OutBack:
                    t -= 1f;
                    return t * t * ((Overshoot + 1f) * t + Overshoot) + 1f;
                case Ease.InOutBack:
                    const float s = Overshoot * 1.525f;
                    t *= 2f;
                    if (t < 1f) return 0.5f * (t * t * ((s + 1f) * t - s));
                    t -= 2f;
                    return 0.5f * (t * t * ((s + 1f) * t + s) + 2f);
                case Ease.InBounce:
                    return 1f - OutBounce(1f - t);
                case Ease.OutBounce:
                    return OutBounce(t);
                case Ease.InOutBounce:
                    return t < 0.5f ? 0.5f * (1f - OutBounce(1f - 2f * t)) : 0.5f * OutBounce(2f * t - 1f) + 0.5f;
                default:
                    return t * (2f - t);
            }
        }

        private static float OutBounce(float t)
        {
            const float k = 7.5625f;
            const float d = 2.75f;
            if (t < 1f / d) return k * t * t;
            if (t < 2f / d)
            {
                t -= 1.5f / d;
                return k * t * t + 0.75f;
            }
            if (t < 2.5f / d)
            {
                t -= 2.25f / d;
                return k * t * t + 0.9375f;
            }
            t -= 2.625f / d;
            return k * t * t + 0.984375f;
        }
    }
}
