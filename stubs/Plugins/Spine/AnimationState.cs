// Stands in for the Spine runtime's AnimationState and TrackEntry (spine-csharp). Tracks advance with time and
// time scale (also negative: playing backwards), entries queued with AddAnimation follow the current one, and
// Start/Complete fire as the times are reached. Nothing is posed or mixed: there is no skeleton to draw here.
using System;
using System.Collections.Generic;

namespace Spine
{
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        /// <summary>Raised when an entry becomes the current one of its track.</summary>
        public event TrackEntryDelegate Start;

        /// <summary>Raised when an entry's animation time reaches its duration (each loop for a looping entry).</summary>
        public event TrackEntryDelegate Complete;

        private static readonly Animation EmptyAnimation = new Animation("<empty>", 0f);

        private readonly SkeletonData data;
        private readonly ExposedList<TrackEntry> tracks = new ExposedList<TrackEntry>();
        private readonly Queue<Action> pendingEvents = new Queue<Action>();
        private bool draining;
        private float timeScale = 1f;

        public AnimationState(SkeletonData data)
        {
            if (data == null) throw new ArgumentNullException(nameof(data));
            this.data = data;
        }

        public SkeletonData Data
        {
            get { return data; }
        }

        /// <summary>The current entry of each track, indexed by track (null for an empty track).</summary>
        public ExposedList<TrackEntry> Tracks
        {
            get { return tracks; }
        }

        /// <summary>Multiplies the delta of every track.</summary>
        public float TimeScale
        {
            get { return timeScale; }
            set { timeScale = value; }
        }

        /// <summary>Replaces the track's current entry (and whatever was queued after it) with a new one.</summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var entry = NewEntry(trackIndex, Find(animationName), loop);
            SetCurrent(trackIndex, entry);
            return entry;
        }

        /// <summary>
        /// Queues an animation after the last entry of the track. A positive delay is counted from the start of
        /// that entry (CookingTimer queues its coloured background at 2/3 of the duration this way); zero or a
        /// negative delay starts it when that entry ends (a looping entry: at the end of its current loop), plus the
        /// delay. On an empty track the entry starts at once, after the delay.
        /// </summary>
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            var entry = NewEntry(trackIndex, Find(animationName), loop);
            var last = GetCurrent(trackIndex);
            if (last == null)
            {
                entry.delay = Math.Max(0f, delay);
                SetCurrent(trackIndex, entry);
                return entry;
            }
            while (last.next != null)
            {
                last = last.next;
            }
            if (delay <= 0f)
            {
                var duration = last.animation.duration;
                if (last.loop && duration > 0f)
                {
                    delay += duration * (1f + (float)Math.Floor(Math.Max(0f, last.trackTime) / duration));
                }
                else
                {
                    delay += Math.Max(duration, last.trackTime);
                }
            }
            entry.startAt = Math.Max(0f, delay);
            last.next = entry;
            return entry;
        }

        /// <summary>
        /// Sets an empty (zero-length) animation on the track, as the runtime does to fade a track out. There is
        /// no mixing here, so the mix duration is kept only as a value.
        /// </summary>
        public TrackEntry SetEmptyAnimation(int trackIndex, float mixDuration)
        {
            var entry = NewEntry(trackIndex, EmptyAnimation, false);
            entry.mixDuration = mixDuration;
            SetCurrent(trackIndex, entry);
            return entry;
        }

        /// <summary>The current entry of the track, or null.</summary>
        public TrackEntry GetCurrent(int trackIndex)
        {
            if (trackIndex < 0 || trackIndex >= tracks.Count) return null;
            return tracks.Items[trackIndex];
        }

        /// <summary>Empties the track; the entries queued on it are dropped too.</summary>
        public void ClearTrack(int trackIndex)
        {
            if (trackIndex < 0 || trackIndex >= tracks.Count) return;
            tracks.Items[trackIndex] = null;
        }

        public void ClearTracks()
        {
            for (var i = 0; i < tracks.Count; i++)
            {
                tracks.Items[i] = null;
            }
        }

        /// <summary>
        /// Advances every track by delta * TimeScale * the entry's own time scale, starts queued entries whose time
        /// has come, and raises the events that are due (after all tracks have moved).
        /// </summary>
        public void Update(float delta)
        {
            delta *= timeScale;
            for (var i = 0; i < tracks.Count; i++)
            {
                var entry = tracks.Items[i];
                if (entry != null) Advance(i, entry, delta);
            }
            Drain();
        }

        private void Advance(int trackIndex, TrackEntry entry, float delta)
        {
            if (entry.delay > 0f)
            {
                if (delta <= 0f) return;
                entry.delay -= delta;
                if (entry.delay > 0f) return;
                delta = -entry.delay;
                entry.delay = 0f;
            }

            var first = !entry.applied;
            entry.applied = true;
            var before = entry.trackTime;
            entry.trackTime += delta * entry.timeScale;
            var after = entry.trackTime;

            var duration = entry.animation.duration;
            bool complete;
            if (entry.loop)
            {
                complete = duration > 0f
                    ? Math.Floor(after / duration) != Math.Floor(before / duration)
                    : first || after != before;
            }
            else
            {
                complete = after >= duration && (first || before < duration);
            }
            if (complete) Raise(entry, false);

            var next = entry.next;
            if (next != null && entry.trackTime >= next.startAt && tracks.Items[trackIndex] == entry)
            {
                // The time beyond the start point, converted back to the state's time, carries into the next entry.
                var overflow = entry.timeScale != 0f ? (entry.trackTime - next.startAt) / entry.timeScale : 0f;
                entry.next = null;
                SetCurrentNoDrain(trackIndex, next);
                Advance(trackIndex, next, Math.Max(0f, overflow));
            }
        }

        private Animation Find(string animationName)
        {
            var animation = data.FindAnimation(animationName);
            if (animation == null) throw new ArgumentException("Animation not found: " + animationName, nameof(animationName));
            return animation;
        }

        private static TrackEntry NewEntry(int trackIndex, Animation animation, bool loop)
        {
            if (trackIndex < 0) throw new ArgumentOutOfRangeException(nameof(trackIndex), "trackIndex must be >= 0.");
            return new TrackEntry(trackIndex, animation, loop);
        }

        private void SetCurrent(int trackIndex, TrackEntry entry)
        {
            SetCurrentNoDrain(trackIndex, entry);
            Drain();
        }

        private void SetCurrentNoDrain(int trackIndex, TrackEntry entry)
        {
            tracks.EnsureSize(trackIndex + 1);
            tracks.Items[trackIndex] = entry;
            Raise(entry, true);
        }

        private void Raise(TrackEntry entry, bool start)
        {
            pendingEvents.Enqueue(() =>
            {
                if (start)
                {
                    entry.RaiseStart();
                    Start?.Invoke(entry);
                }
                else
                {
                    entry.RaiseComplete();
                    Complete?.Invoke(entry);
                }
            });
        }

        // Handlers may set animations or update the state again; what they cause is raised after them, in order.
        private void Drain()
        {
            if (draining) return;
            draining = true;
            try
            {
                while (pendingEvents.Count > 0)
                {
                    pendingEvents.Dequeue()();
                }
            }
            finally
            {
                draining = false;
            }
        }
    }

    public class TrackEntry
    {
        // Lowercase public fields: the game touches them directly (the real runtime keeps them internal).
        public Animation animation;
        public bool loop;
        public float timeScale = 1f;

        internal readonly int trackIndex;
        internal float trackTime;
        internal float delay;
        internal float startAt;
        internal float mixDuration;
        internal bool applied;
        internal TrackEntry next;

        /// <summary>Raised when this entry becomes the current one of its track.</summary>
        public event AnimationState.TrackEntryDelegate Start;

        /// <summary>Raised when the animation time reaches the duration (each loop for a looping entry).</summary>
        public event AnimationState.TrackEntryDelegate Complete;

        internal TrackEntry(int trackIndex, Animation animation, bool loop)
        {
            this.trackIndex = trackIndex;
            this.animation = animation;
            this.loop = loop;
        }

        public Animation Animation
        {
            get { return animation; }
        }

        public bool Loop
        {
            get { return loop; }
            set { loop = value; }
        }

        public float TimeScale
        {
            get { return timeScale; }
            set { timeScale = value; }
        }

        /// <summary>Time since the entry started, scaled by the time scales; negative when played backwards past the start.</summary>
        public float TrackTime
        {
            get { return trackTime; }
            set { trackTime = value; }
        }

        /// <summary>
        /// The time within the animation: a non-looping entry holds at its duration once it gets there (and goes
        /// below 0 when played backwards past its start); a looping one wraps.
        /// </summary>
        public float AnimationTime
        {
            get
            {
                var duration = animation.duration;
                if (loop) return duration > 0f ? trackTime % duration : 0f;
                return Math.Min(trackTime, duration);
            }
        }

        /// <summary>True once the track time has reached the animation's duration.</summary>
        public bool IsComplete
        {
            get { return trackTime >= animation.duration; }
        }

        internal void RaiseStart()
        {
            Start?.Invoke(this);
        }

        internal void RaiseComplete()
        {
            Complete?.Invoke(this);
        }

        public override string ToString()
        {
            return animation == null ? "<none>" : animation.name;
        }
    }
}
