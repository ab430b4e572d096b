/*
 * Quest book button that shows a notification badge while the tasks controller reports new tasks.
 * The badge is refreshed in Start and on each NewTaskApear event while the button is enabled.
 * Clicking hides it locally.
 */
using Core;
using Game;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UI.City
{
    public class QuestBookButton : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField] 
        private GameObject notification;

        private void Start()
        {
            UpdateNotification();
        }

        private void OnEnable()
        {
            // Subscribed in OnEnable and removed in OnDisable, so a disabled button gets no
            // updates.
            GameState.main.TasksController.NewTaskApear += UpdateNotification;
        }

        private void OnDisable()
        {
            GameState gameState = GameState.main;
            // GameState can already be destroyed at scene teardown, hence the null check before
            // unsubscribing.
            if (gameState != null)
            {
                gameState.TasksController.NewTaskApear -= UpdateNotification;
            }
        }

        private void UpdateNotification()
        {
            notification.SetActive(GameState.main.TasksController.HasNewTasks);
        }
        
        public void OnPointerClick(PointerEventData eventData)
        {
            // This only hides the badge; HasNewTasks is not changed, so the next refresh can show
            // it again.
            notification.SetActive(false);
        }
    }
}
