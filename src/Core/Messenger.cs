using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Core
{
    public static class Messenger
    {
        private static List<string> _firedEvents = new List<string>(100);

        public static void AddListener(string eventType, Action handler, bool callIfEventWasFired = false)
        {
            MessengerInternal.AddListener(eventType, handler);
            if (callIfEventWasFired
                && _firedEvents.Contains(eventType))
            {
                Broadcast(eventType, MessengerMode.DONT_REQUIRE_LISTENER);
            }
        }

        public static void AddListener<TReturn>(string eventType, Func<TReturn> handler)
        {
            MessengerInternal.AddListener(eventType, handler);
        }
        
        public static void RemoveListener(string eventType, Action handler, bool callIfEventWasFired = false)
        {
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
            Broadcast(eventType, MessengerInternal.DEFAULT_MODE);
        }

        public static void Broadcast<TReturn>(string eventType, Action<TReturn> returnCall)
        {
            Broadcast(eventType, returnCall, MessengerInternal.DEFAULT_MODE);
        }

        public static void Broadcast(string eventType, MessengerMode mode)
        {
            MessengerInternal.OnBroadcasting(eventType, mode);
            Delegate[] invocationList = MessengerInternal.GetInvocationList<Action>(eventType, mode);
            foreach (Action del in invocationList)
            {
                del();
            }

            if (mode == MessengerMode.ALWAYS_NOTIFY && !_firedEvents.Contains(eventType))
            {
                _firedEvents.Add(eventType);
            }
        }

        public static void Broadcast<TReturn>(string eventType, Action<TReturn> returnCall, MessengerMode mode)
        {
            MessengerInternal.OnBroadcasting(eventType, mode);
            Delegate[] invocationList = MessengerInternal.GetInvocationList<Func<TReturn>>(eventType, mode);
            IEnumerable<TReturn> returnvalues = invocationList.Select(del => ((Func<TReturn>) del)()).Cast<TReturn>();
            foreach (TReturn broadcast in returnvalues)
            {
                returnCall(broadcast);
            }
        }
    }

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
            IEnumerable<TReturn> returnValues = invocationList.Select(del => ((Func<T, TReturn>) del)(arg1))
                .Cast<TReturn>();
            foreach (TReturn broadcast in returnValues)
            {
                returnCall(broadcast);
            }
        }
    }
}
