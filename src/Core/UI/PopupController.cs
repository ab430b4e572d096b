using System;
using System.Collections.Generic;
using UI.UIEffects;
using UnityEngine;

namespace Core.UI
{
    /// <summary>
    /// Owns the popups placed under it in the scene. Queued popups open one at a time, the highest
    /// Priority first (equal priorities in the order they were queued), and only while no popup is
    /// shown; popups opened out of the queue and overlay popups open at once.
    /// </summary>
    public class PopupController : Singleton<PopupController>, IPopupController
    {
        [Tooltip("Full-screen raycast target that is active while UI touches are blocked.")]
        [SerializeField] private GameObject touchBlocker;
        [Tooltip("The fly effects of the scene.")]
        [SerializeField] private FlyingTweenFabric flyingEffects;
        [Tooltip("The root canvas; the canvas above the controller if not set.")]
        [SerializeField] private Canvas canvas;

        private readonly Dictionary<string, Popup> popupsById = new Dictionary<string, Popup>();
        private readonly Dictionary<Type, Popup> popupsByType = new Dictionary<Type, Popup>();
        private readonly List<Popup> queue = new List<Popup>();
        /// <summary>
        /// Popups from the start of their opening to the end of their closing; the last one is on
        /// top.
        /// </summary>
        private readonly List<Popup> shownPopups = new List<Popup>();
        private bool isUITouchBlocked;
        private bool isRegistered;

        public ITweenEffects effects
        {
            get
            {
                if (flyingEffects == null)
                {
                    flyingEffects = FindObjectOfType<FlyingTweenFabric>();
                }
                return flyingEffects;
            }
        }

        public bool blockUITouch
        {
            get
            {
                return isUITouchBlocked;
            }
            set
            {
                isUITouchBlocked = value;
                if (touchBlocker != null)
                {
                    touchBlocker.SetActive(value);
                }
            }
        }

        public bool isPopupShown
        {
            get
            {
                shownPopups.RemoveAll(p => p == null);
                return shownPopups.Count > 0;
            }
        }

        public Canvas Canvas
        {
            get
            {
                if (canvas == null)
                {
                    canvas = GetComponentInParent<Canvas>();
                }
                return canvas;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            // A duplicate is being destroyed by the base class and leaves its popups alone.
            if (main != this)
            {
                return;
            }
            if (touchBlocker != null)
            {
                touchBlocker.SetActive(false);
            }
            RegisterPopups();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            queue.Clear();
            shownPopups.Clear();
        }

        /// <summary>
        /// Android Back goes to the popup on top.
        /// </summary>
        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Popup top = GetTopPopup();
                if (top != null)
                {
                    top.OnEscapeButton();
                }
            }
        }

        public T AddToQueue<T>(string popupId) where T : Popup
        {
            return AddToQueue(FindPopup<T>(popupId));
        }

        public T AddToQueue<T>() where T : Popup
        {
            return AddToQueue(FindPopup<T>());
        }

        public T OpenOutOfQueue<T>(string popupId) where T : Popup
        {
            return OpenOutOfQueue(FindPopup<T>(popupId));
        }

        public T OpenOutOfQueue<T>() where T : Popup
        {
            return OpenOutOfQueue(FindPopup<T>());
        }

        /// <summary>
        /// Returns the popup whatever its state; null if none of type T is registered.
        /// </summary>
        public T GetPopUpWindow<T>() where T : Popup
        {
            return FindPopup<T>();
        }

        public void Close(string popupId)
        {
            Popup popup = FindPopup<Popup>(popupId);
            if (popup != null)
            {
                popup.Close();
            }
        }

        public void Close<T>() where T : Popup
        {
            T popup = FindPopup<T>();
            if (popup != null)
            {
                popup.Close();
            }
        }

        public void ForceClose(string popupId)
        {
            Popup popup = FindPopup<Popup>(popupId);
            if (popup != null)
            {
                popup.ForceClose();
            }
        }

        /// <summary>
        /// Init runs first on every popup (it hides them); a popup is then known by its id and
        /// by its type, the first one found winning on a clash. Runs once, in Awake or at the first
        /// call if another object's Awake reaches the controller before its own Awake.
        /// </summary>
        private void RegisterPopups()
        {
            if (isRegistered)
            {
                return;
            }
            isRegistered = true;

            foreach (Popup popup in GetComponentsInChildren<Popup>(true))
            {
                popup.Init();

                if (!string.IsNullOrEmpty(popup.Id))
                {
                    if (popupsById.ContainsKey(popup.Id))
                    {
                        Debug.LogError("Popup id " + popup.Id + " is used twice: " + popup.name);
                    }
                    else
                    {
                        popupsById.Add(popup.Id, popup);
                    }
                }
                if (!popupsByType.ContainsKey(popup.GetType()))
                {
                    popupsByType.Add(popup.GetType(), popup);
                }

                Popup registered = popup;
                popup.onAddedToQueue += OnAddedToQueue;
                popup.onRemovedFromQueue += OnRemovedFromQueue;
                popup.onStartOpened += () => OnStartOpened(registered);
                popup.onClosed += () => OnClosed(registered);
            }
        }

        private T FindPopup<T>(string popupId) where T : Popup
        {
            RegisterPopups();
            Popup popup;
            if (popupId == null || !popupsById.TryGetValue(popupId, out popup))
            {
                Debug.LogError("No popup with id " + popupId);
                return null;
            }
            T result = popup as T;
            if (result == null)
            {
                Debug.LogError("Popup " + popupId + " is " + popup.GetType().Name + ", not " + typeof(T).Name);
            }
            return result;
        }

        private T FindPopup<T>() where T : Popup
        {
            RegisterPopups();
            Popup popup;
            if (popupsByType.TryGetValue(typeof(T), out popup))
            {
                return (T)popup;
            }
            foreach (Popup registered in popupsByType.Values)
            {
                T result = registered as T;
                if (result != null)
                {
                    return result;
                }
            }
            Debug.LogError("No popup of type " + typeof(T).Name);
            return null;
        }

        private T AddToQueue<T>(T popup) where T : Popup
        {
            if (popup != null)
            {
                // A popup on screen counts as waiting: one queued again while open or opening reopens after it closes.
                popup.AddToQueue(queue.Count == 0 && !isPopupShown);
            }
            return popup;
        }

        private T OpenOutOfQueue<T>(T popup) where T : Popup
        {
            if (popup != null)
            {
                popup.OpenOutOfQueue();
            }
            return popup;
        }

        private Popup GetTopPopup()
        {
            shownPopups.RemoveAll(p => p == null);
            return shownPopups.Count > 0 ? shownPopups[shownPopups.Count - 1] : null;
        }

        private void OnAddedToQueue(Popup popup)
        {
            if (!queue.Contains(popup))
            {
                queue.Add(popup);
            }
            OpenNextFromQueue();
        }

        private void OnRemovedFromQueue(Popup popup)
        {
            queue.Remove(popup);
        }

        private void OnStartOpened(Popup popup)
        {
            shownPopups.Remove(popup);
            shownPopups.Add(popup);
        }

        /// <summary>
        /// onClosed fires after the popup's next state is set: a popup asked to open again while it
        /// was closing is already opening (and active) here, so it stays shown.
        /// </summary>
        private void OnClosed(Popup popup)
        {
            if (!popup.gameObject.activeSelf)
            {
                shownPopups.Remove(popup);
            }
            OpenNextFromQueue();
        }

        /// <summary>
        /// Takes the popup out of the list before opening it, so a popup that refuses to open
        /// cannot hold the queue.
        /// </summary>
        private void OpenNextFromQueue()
        {
            queue.RemoveAll(p => p == null);
            if (isPopupShown || queue.Count == 0)
            {
                return;
            }

            Popup next = queue[0];
            for (int i = 1; i < queue.Count; i++)
            {
                if (queue[i].Priority > next.Priority)
                {
                    next = queue[i];
                }
            }
            queue.Remove(next);
            next.Open();
        }
    }
}
