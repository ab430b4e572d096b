/*
 * A static event hub keyed by string. Each class serves listeners taking zero to three arguments
 * and leaves storage and mode checks to MessengerInternal. Every Broadcast first calls
 * MessengerInternal.OnBroadcasting, then fetches the invocation list for the expected delegate
 * type and calls each entry in order. The Func-based overloads pass each listener's return value
 * to a callback. The argument-free class also remembers events broadcast with ALWAYS_NOTIFY, so
 * listeners added later can be called at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Core
{
    public static class Messenger
    {
        /// <summary>
        /// Names of events broadcast with ALWAYS_NOTIFY; each name appears at most once and stays
        /// until a RemoveListener call with callIfEventWasFired clears it. 100 is only the starting
        /// capacity.
        /// </summary>
        private static List<string> _firedEvents = new List<string>(100);

        public static void AddListener(string eventType, Action handler, bool callIfEventWasFired = false)
        {
            // The handler is registered before any replay, so it also receives future broadcasts.
            MessengerInternal.AddListener(eventType, handler);
            if (callIfEventWasFired
                && _firedEvents.Contains(eventType))
            {
                // The replay calls the handler directly and skips MessengerInternal and its mode
                // checks.
                handler();
            }
        }

        /// <summary>
        /// Registers a listener that returns a value; it is never replayed from the fired list.
        /// </summary>
        public static void AddListener<TReturn>(string eventType, Func<TReturn> handler)
        {
            MessengerInternal.AddListener(eventType, handler);
        }
        
        public static void RemoveListener(string eventType, Action handler, bool callIfEventWasFired = false)
        {
            // Clearing the name stops replay for all future listeners of this event, not only for
            // this handler.
            MessengerInternal.RemoveListener(eventType, handler);
            if (callIfEventWasFired && _firedEvents.Contains(eventType))
            {
                _firedEvents.Remove(eventType);
            }
        }

        public static void RemoveListener<TReturn>(string eventType, Func<TReturn> handler)
        {
            MessengerInternal.RemoveListener(eventType, handler);
        }

        public static void Broadcast(string eventType)
        {
            // Uses MessengerInternal.DEFAULT_MODE; the event is recorded for replay only if that
            // mode is ALWAYS_NOTIFY.
            Broadcast(eventType, MessengerInternal.DEFAULT_MODE);
        }

        /// <summary>
        /// Return values go to returnCall one by one, in listener order.
        /// </summary>
        public static void Broadcast<TReturn>(string eventType, Action<TReturn> returnCall)
        {
            Broadcast(eventType, returnCall, MessengerInternal.DEFAULT_MODE);
        }

        public static void Broadcast(string eventType, MessengerMode mode)
        {
            MessengerInternal.OnBroadcasting(eventType, mode);
            Delegate[] invocationList = MessengerInternal.GetInvocationList<Action>(eventType, mode);
            // Each entry must be an Action, since the foreach cast throws InvalidCastException
            // otherwise.
            foreach (Action del in invocationList)
            {
                del();
            }

            // The name is recorded only after every listener has run, and only once. A listener
            // added with callIfEventWasFired during this broadcast is therefore not replayed.
            if (mode == MessengerMode.ALWAYS_NOTIFY && !_firedEvents.Contains(eventType))
            {
                _firedEvents.Add(eventType);
            }
        }

        public static void Broadcast<TReturn>(string eventType, Action<TReturn> returnCall, MessengerMode mode)
        {
            MessengerInternal.OnBroadcasting(eventType, mode);
            Delegate[] invocationList = MessengerInternal.GetInvocationList<Func<TReturn>>(eventType, mode);
            // Select is lazy: each listener runs just before its value reaches returnCall, so the
            // first listener's returnCall finishes before the second listener is called. The Func
            // overloads never record events for replay.
            IEnumerable<TReturn> returnvalues = invocationList.Select(del => ((Func<TReturn>) del)());
            foreach (TReturn broadcast in returnvalues)
            {
                returnCall(broadcast);
            }
        }
    }

    /// <summary>
    /// The one-argument variant follows the same flow as Messenger but has no replay support; the
    /// mode is passed only to MessengerInternal.
    /// </summary>
    public static class Messenger<T>
    {
        public static void AddListener(string eventType, Action<T> handler)
        {
            MessengerInternal.AddListener(eventType, handler);
        }

        public static void AddListener<TReturn>(string eventType, Func<T, TReturn> handler)
        {
            MessengerInternal.AddListener(eventType, handler);
        }

        public static void RemoveListener(string eventType, Action<T> handler)
        {
            MessengerInternal.RemoveListener(eventType, handler);
        }

        public static void RemoveListener<TReturn>(string eventType, Func<T, TReturn> handler)
        {
            MessengerInternal.RemoveListener(eventType, handler);
        }

        public static void Broadcast(string eventType, T arg1)
        {
            Broadcast(eventType, arg1, MessengerInternal.DEFAULT_MODE);
        }

        public static void Broadcast<TReturn>(string eventType, T arg1, System.Action<TReturn> returnCall)
        {
            Broadcast(eventType, arg1, returnCall, MessengerInternal.DEFAULT_MODE);
        }

        public static void Broadcast(string eventType, T arg1, MessengerMode mode)
        {
            MessengerInternal.OnBroadcasting(eventType, mode);
            // The same arg1 goes to every listener, so when it is a reference type, changes one
            // listener makes to its state are seen by the listeners after it.
            Delegate[] invocationList = MessengerInternal.GetInvocationList<Action<T>>(eventType, mode);
            foreach (Action<T> del in invocationList)
            {
                del(arg1);
            }
        }

        public static void Broadcast<TReturn>(string eventType, T arg1, Action<TReturn> returnCall,
            MessengerMode mode)
        {
            MessengerInternal.OnBroadcasting(eventType, mode);
            Delegate[] invocationList = MessengerInternal.GetInvocationList<Func<T, TReturn>>(eventType, mode);
            // As in Messenger, the calls to listeners and to returnCall alternate in list order.
            IEnumerable<TReturn> returnValues = invocationList.Select(del => ((Func<T, TReturn>) del)(arg1));
            foreach (TReturn broadcast in returnValues)
            {
                returnCall(broadcast);
            }
        }
    }

    /// <summary>
    /// The two-argument variant follows the same flow as Messenger&lt;T&gt;.
    /// </summary>
    public static class Messenger<T1, T2>
    {
        public static void AddListener(string eventType, Action<T1, T2> handler)
        {
            MessengerInternal.AddListener(eventType, handler);
        }

        public static void AddListener<TReturn>(string eventType, Func<T1, T2, TReturn> handler)
        {
            MessengerInternal.AddListener(eventType, handler);
        }

        public static void RemoveListener(string eventType, Action<T1, T2> handler)
        {
            MessengerInternal.RemoveListener(eventType, handler);
        }

        public static void RemoveListener<TReturn>(string eventType, Func<T1, T2, TReturn> handler)
        {
            MessengerInternal.RemoveListener(eventType, handler);
        }

        public static void Broadcast(string eventType, T1 arg1, T2 arg2)
        {
            Broadcast(eventType, arg1, arg2, MessengerInternal.DEFAULT_MODE);
        }

        public static void Broadcast<TReturn>(string eventType, T1 arg1, T2 arg2, Action<TReturn> returnCall)
        {
            Broadcast(eventType, arg1, arg2, returnCall, MessengerInternal.DEFAULT_MODE);
        }

        public static void Broadcast(string eventType, T1 arg1, T2 arg2, MessengerMode mode)
        {
            MessengerInternal.OnBroadcasting(eventType, mode);
            Delegate[] invocationList = MessengerInternal.GetInvocationList<Action<T1, T2>>(eventType, mode);
            foreach (Action<T1, T2> del in invocationList)
            {
                del(arg1, arg2);
            }
        }

        public static void Broadcast<TReturn>(string eventType, T1 arg1, T2 arg2, Action<TReturn> returnCall,
            MessengerMode mode)
        {
            MessengerInternal.OnBroadcasting(eventType, mode);
            Delegate[] invocationList = MessengerInternal.GetInvocationList<Func<T1, T2, TReturn>>(eventType, mode);
            IEnumerable<TReturn> returnValues = invocationList.Select(del => ((Func<T1, T2, TReturn>) del)(arg1, arg2));
            foreach (TReturn broadcast in returnValues)
            {
                returnCall(broadcast);
            }
        }
    }

    /// <summary>
    /// The three-argument variant is the widest this hub offers; MessengeHandler wraps it with its
    /// three-type Notify, ListenTo and Ignore.
    /// </summary>
    public static class Messenger<T1, T2, T3>
    {
        public static void AddListener(string eventType, Action<T1, T2, T3> handler)
        {
            MessengerInternal.AddListener(eventType, handler);
        }

        public static void AddListener<TReturn>(string eventType, Func<T1, T2, T3, TReturn> handler)
        {
            MessengerInternal.AddListener(eventType, handler);
        }

        public static void RemoveListener(string eventType, Action<T1, T2, T3> handler)
        {
            MessengerInternal.RemoveListener(eventType, handler);
        }

        public static void RemoveListener<TReturn>(string eventType, Func<T1, T2, T3, TReturn> handler)
        {
            MessengerInternal.RemoveListener(eventType, handler);
        }

        public static void Broadcast(string eventType, T1 arg1, T2 arg2, T3 arg3)
        {
            Broadcast(eventType, arg1, arg2, arg3, MessengerInternal.DEFAULT_MODE);
        }

        public static void Broadcast<TReturn>(string eventType, T1 arg1, T2 arg2, T3 arg3, Action<TReturn> returnCall)
        {
            Broadcast(eventType, arg1, arg2, arg3, returnCall, MessengerInternal.DEFAULT_MODE);
        }

        public static void Broadcast(string eventType, T1 arg1, T2 arg2, T3 arg3, MessengerMode mode)
        {
            MessengerInternal.OnBroadcasting(eventType, mode);
            Delegate[] invocationList = MessengerInternal.GetInvocationList<Action<T1, T2, T3>>(eventType, mode);
            foreach (Action<T1, T2, T3> del in invocationList)
            {
                del(arg1, arg2, arg3);
            }
        }

        public static void Broadcast<TReturn>(string eventType, T1 arg1, T2 arg2, T3 arg3, Action<TReturn> returnCall,
            MessengerMode mode)
        {
            MessengerInternal.OnBroadcasting(eventType, mode);
            Delegate[] invocationList = MessengerInternal.GetInvocationList<Func<T1, T2, T3, TReturn>>(eventType, mode);
            // The lambda captures arg1 to arg3, and each listener runs only when the foreach
            // reaches it, after the earlier returnCall calls.
            IEnumerable<TReturn> returnValues = invocationList
                .Select(del => ((Func<T1, T2, T3, TReturn>) del)(arg1, arg2, arg3));
            foreach (TReturn broadcast in returnValues)
            {
                returnCall(broadcast);
            }
        }
    }
}
