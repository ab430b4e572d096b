// Engine stand-in: MonoBehaviour (its messages called by reflection), coroutines and their yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Stands in for Unity's MonoBehaviour and coroutines. Activate and Deactivate send Awake,
    /// OnEnable and OnDisable by name through Messages.Send, and DestroyComponent also sends
    /// OnDestroy and removes the behaviour from PlayerLoop. StartCoroutine registers a Coroutine in
    /// PlayerLoop.coroutines and runs it at once to its first yield. Advance keeps nested
    /// enumerators on a stack and runs them inline, and CanResume uses the stored yield value to
    /// decide when a paused coroutine may continue.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool onEnableCalled;
        internal bool started;

        internal void Activate()
        {
            if (!awoken)
            {
                awoken = true;
                Messages.Send(this, "Awake");
                if (destroyed || !gameObject.activeInHierarchy) return;
            }
            if (enabledValue && !onEnableCalled)
            {
                onEnableCalled = true;
                Messages.Send(this, "OnEnable");
            }
        }

        internal void Deactivate(bool objectDeactivated)
        {
            if (objectDeactivated) StopAllCoroutines();
            if (!onEnableCalled) return;
            onEnableCalled = false;
            Messages.Send(this, "OnDisable");
        }

        internal override void DestroyComponent()
        {
            if (destroyed) return;
            Deactivate(true);
            if (awoken) Messages.Send(this, "OnDestroy");
            base.DestroyComponent();
            PlayerLoop.behaviours.Remove(this);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (destroyed || !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(this, routine);
            PlayerLoop.coroutines.Add(coroutine);
            coroutine.Advance();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.owner == this) routine.finished = true;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var coroutine in PlayerLoop.coroutines)
            {
                if (coroutine.owner == this && coroutine.stack.Count > 0 && coroutine.stack.ToArray()[coroutine.stack.Count - 1] == routine) coroutine.finished = true;
            }
        }

        public void StopAllCoroutines()
        {
            foreach (var coroutine in PlayerLoop.coroutines)
            {
                if (coroutine.owner == this) coroutine.finished = true;
            }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingFor;
        internal int yieldFrame;
        internal float resumeAt;
        internal bool finished;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool waitsForEndOfFrame
        {
            get { return waitingFor is WaitForEndOfFrame; }
        }

        internal bool CanResume()
        {
            if (finished) return false;
            if (Time.frameCount <= yieldFrame) return false;
            switch (waitingFor)
            {
                case WaitForSeconds _:
                    return Time.time >= resumeAt;
                case CustomYieldInstruction custom:
                    return !custom.keepWaiting;
                case Coroutine other:
                    return other.finished;
                case AsyncOperation operation:
                    return operation.isDone;
                default:
                    return true;
            }
        }

        internal void Advance()
        {
            while (!finished)
            {
                if (owner.destroyed)
                {
                    finished = true;
                    return;
                }
                var top = stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    finished = true;
                    return;
                }
                if (finished) return;
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0) finished = true;
                    continue;
                }
                var current = top.Current;
                if (current is IEnumerator nested && !(current is CustomYieldInstruction))
                {
                    stack.Push(nested);
                    continue;
                }
                waitingFor = current;
                yieldFrame = Time.frameCount;
                if (current is WaitForSeconds seconds) resumeAt = Time.time + seconds.seconds;
                return;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime;
        private float waitUntilTime = -1f;

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        public override bool keepWaiting
        {
            get
            {
                if (waitUntilTime < 0f) waitUntilTime = Time.realtimeSinceStartup + waitTime;
                return Time.realtimeSinceStartup < waitUntilTime;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !predicate(); }
        }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;

        public WaitWhile(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return predicate(); }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        private bool done;
        private Action<AsyncOperation> completedHandlers;

        public bool isDone
        {
            get { return done || CheckDone(); }
        }

        public virtual float progress
        {
            // Unity reports fractional progress between 0 and 1 while an operation runs; this stub
            // gives only 0 until the operation is done and 1 after.
            get { return isDone ? 1f : 0f; }
        }

        /// <summary>
        /// Unity uses priority to order pending asynchronous operations; in this stub the value is
        /// only stored and read back, with no effect.
        /// </summary>
        public int priority { get; set; }

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone) value(this);
                else completedHandlers += value;
            }
            remove { completedHandlers -= value; }
        }

        protected virtual bool CheckDone()
        {
            return false;
        }

        protected internal void SetDone()
        {
            if (done) return;
            done = true;
            completedHandlers?.Invoke(this);
        }
    }
}
