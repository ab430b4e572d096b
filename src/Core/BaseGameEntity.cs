/*
 * Lets game MonoBehaviours send and receive named events through the static Messenger classes,
 * picking the Messenger generic type from the number of arguments, zero to three. Notify always
 * broadcasts with MessengerMode.DONT_REQUIRE_LISTENER. ListenTo and Ignore take the same event
 * name and handler types that Notify sends with.
 */
using UnityEngine;


namespace Core
{
    //  базовый класс для бизнес-сущностей
    public class BaseGameEntity : MonoBehaviour
    {
        //  синтаксическая обертка для Messenger
        public void Notify(string eventName) { Messenger.Broadcast(eventName, MessengerMode.DONT_REQUIRE_LISTENER); }
        public void Notify<T1>(string eventName, T1 arg1) { Messenger<T1>.Broadcast(eventName, arg1, MessengerMode.DONT_REQUIRE_LISTENER); }
        public void Notify<T1, T2>(string eventName, T1 arg1, T2 arg2) { Messenger<T1, T2>.Broadcast(eventName, arg1, arg2, MessengerMode.DONT_REQUIRE_LISTENER); }
        public void Notify<T1, T2, T3>(string eventName, T1 arg1, T2 arg2, T3 arg3) { Messenger<T1, T2, T3>.Broadcast(eventName, arg1, arg2, arg3, MessengerMode.DONT_REQUIRE_LISTENER); }

        /// <summary>
        /// Registers on the Messenger generic type that matches the handler's parameter types,
        /// which is the same type Notify uses for arguments of those types.
        /// </summary>
        protected void ListenTo(string eventName, System.Action handler) { Messenger.AddListener(eventName, handler); }
        protected void ListenTo<T1>(string eventName, System.Action<T1> handler) { Messenger<T1>.AddListener(eventName, handler); }
        protected void ListenTo<T1, T2>(string eventName, System.Action<T1, T2> handler) { Messenger<T1, T2>.AddListener(eventName, handler); }
        protected void ListenTo<T1, T2, T3>(string eventName, System.Action<T1, T2, T3> handler) { Messenger<T1, T2, T3>.AddListener(eventName, handler); }

        /// <summary>
        /// Takes the delegate instance that was passed to ListenTo. A new lambda with the same body
        /// is a different delegate.
        /// </summary>
        protected void Ignore(string eventName, System.Action handler) { Messenger.RemoveListener(eventName, handler); }
        protected void Ignore<T1>(string eventName, System.Action<T1> handler) { Messenger<T1>.RemoveListener(eventName, handler); }
        protected void Ignore<T1, T2>(string eventName, System.Action<T1, T2> handler) { Messenger<T1, T2>.RemoveListener(eventName, handler); }
        protected void Ignore<T1, T2, T3>(string eventName, System.Action<T1, T2, T3> handler) { Messenger<T1, T2, T3>.RemoveListener(eventName, handler); }
    }

}
