using System;
using System.Collections.Generic;

namespace Core
{
    /// <summary>
    /// The event table shared by Messenger and its generic forms. Every listener of one event must
    /// have the same delegate type, so the broadcaster and the listeners agree on the arguments.
    /// </summary>
    public static class MessengerInternal
    {
        public static readonly MessengerMode DEFAULT_MODE = MessengerMode.DONT_REQUIRE_LISTENER;

        private static readonly Dictionary<string, Delegate> _eventTable = new Dictionary<string, Delegate>();

        public static void AddListener(string eventType, Delegate handler)
        {
            if (handler == null)
            {
                throw new ArgumentNullException(nameof(handler));
            }

            Delegate current;
            if (_eventTable.TryGetValue(eventType, out current))
            {
                CheckSignature(eventType, current, handler, "add");
            }
            _eventTable[eventType] = Delegate.Combine(current, handler);
        }

        /// <summary>
        /// Removing a handler that was never added does nothing; removing one with another
        /// signature than the event's listeners throws.
        /// </summary>
        public static void RemoveListener(string eventType, Delegate handler)
        {
            if (handler == null)
            {
                return;
            }

            Delegate current;
            if (!_eventTable.TryGetValue(eventType, out current))
            {
                return;
            }
            CheckSignature(eventType, current, handler, "remove");

            Delegate remaining = Delegate.Remove(current, handler);
            if (remaining == null)
            {
                _eventTable.Remove(eventType);
            }
            else
            {
                _eventTable[eventType] = remaining;
            }
        }

        /// <summary>
        /// A copy of the listeners, so a handler may add or remove listeners while the broadcast
        /// runs. Empty when nobody listens.
        /// </summary>
        public static Delegate[] GetInvocationList<T>(string eventType, MessengerMode mode)
        {
            Delegate current;
            if (!_eventTable.TryGetValue(eventType, out current))
            {
                return new Delegate[0];
            }
            if (!(current is T))
            {
                throw new InvalidOperationException(string.Format(
                    "Broadcasting event \"{0}\" as {1}, but its listeners are {2}.",
                    eventType, typeof(T).Name, current.GetType().Name));
            }
            return current.GetInvocationList();
        }

        public static void OnBroadcasting(string eventType, MessengerMode mode)
        {
            if (mode == MessengerMode.REQUIRE_LISTENER && !_eventTable.ContainsKey(eventType))
            {
                throw new InvalidOperationException(string.Format(
                    "Broadcasting event \"{0}\" that requires a listener, but nobody listens to it.", eventType));
            }
        }

        private static void CheckSignature(string eventType, Delegate current, Delegate handler, string action)
        {
            if (current != null && current.GetType() != handler.GetType())
            {
                throw new ArgumentException(string.Format(
                    "Cannot {0} a {1} listener for event \"{2}\": its listeners are {3}.",
                    action, handler.GetType().Name, eventType, current.GetType().Name), nameof(handler));
            }
        }
    }
}
