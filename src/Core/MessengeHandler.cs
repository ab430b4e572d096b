/*
 * A base class whose protected helpers let subclasses send and subscribe to string-named events
 * through the static Messenger classes. Notify sends without requiring a listener. NotifyAlways
 * also records the event, so a later ListenTo with callIfEventWasFired set runs its handler at
 * once. Ignore with the same flag clears that record. The one- to three-argument overloads neither
 * record nor replay events.
 */
using System;

namespace Core
{
    public abstract class MessengeHandler
    {
        protected void Notify(string eventName)
        {
            Messenger.Broadcast(eventName, MessengerMode.DONT_REQUIRE_LISTENER);
        }

        protected void NotifyAlways(string eventName)
        {
            // ALWAYS_NOTIFY is the only mode for which Messenger records the event name for later
            // replay.
            Messenger.Broadcast(eventName, MessengerMode.ALWAYS_NOTIFY);
        }
        
        protected void Notify<T1>(string eventName, T1 arg1)
        {
            Messenger<T1>.Broadcast(eventName, arg1, MessengerMode.DONT_REQUIRE_LISTENER);
        }
        
        protected void Notify<T1, T2>(string eventName, T1 arg1, T2 arg2)
        {
            Messenger<T1, T2>.Broadcast(eventName, arg1, arg2, MessengerMode.DONT_REQUIRE_LISTENER);
        }
        
        protected void Notify<T1, T2, T3>(string eventName, T1 arg1, T2 arg2, T3 arg3)
        {
            Messenger<T1, T2, T3>.Broadcast(eventName, arg1, arg2, arg3, MessengerMode.DONT_REQUIRE_LISTENER);
        }

        /// <summary>
        /// With callIfEventWasFired true, the handler is added and, if NotifyAlways already
        /// recorded the event, also called once right away.
        /// </summary>
        protected void ListenTo(string eventName, Action handler, bool callIfEventWasFired = false)
        {
            Messenger.AddListener(eventName, handler, callIfEventWasFired);
        }

        protected void ListenTo<T1>(string eventName, Action<T1> handler)
        {
            Messenger<T1>.AddListener(eventName, handler);
        }
        
        protected void ListenTo<T1, T2>(string eventName, Action<T1, T2> handler)
        {
            Messenger<T1, T2>.AddListener(eventName, handler);
        }
        
        protected void ListenTo<T1, T2, T3>(string eventName, Action<T1, T2, T3> handler)
        {
            Messenger<T1, T2, T3>.AddListener(eventName, handler);
        }

        /// <summary>
        /// Passing true also forgets the recorded event, which affects every later listener for
        /// that name, not just this handler.
        /// </summary>
        protected void Ignore(string eventName, Action handler, bool callIfEventWasFired = false)
        {
            Messenger.RemoveListener(eventName, handler, callIfEventWasFired);
        }
        
        protected void Ignore<T1>(string eventName, Action<T1> handler)
        {
            Messenger<T1>.RemoveListener(eventName, handler);
        }

        protected void Ignore<T1, T2>(string eventName, Action<T1, T2> handler)
        {
            Messenger<T1, T2>.RemoveListener(eventName, handler);
        }
        
        protected void Ignore<T1, T2, T3>(string eventName, Action<T1, T2, T3> handler)
        {
            Messenger<T1, T2, T3>.RemoveListener(eventName, handler);
        }
    }
}
