/*
 * Sets up touch input for kitchen objects: it attaches down and tap handler components according
 * to the interfaces an object implements, and provides a tap counter for double taps.
 */
using UnityEngine; 
using UnityEngine.EventSystems;

namespace Game.Kitchen.Input {
	public static class ActivityHandler {

		public static float deltaDouble;

		static ActivityHandler() {
			// Read once, at type initialization.
			deltaDouble = GlobalSettings.main.doubleTouchTimeThrehold;
		}

		public static void Prepare() {
			// Scales the drag threshold by screen density, e.g. 10 pixels at 440 dpi becomes 220;
			// each call multiplies again.
			EventSystem.current.pixelDragThreshold = (int)(EventSystem.current.pixelDragThreshold * Screen.dpi / 20d);
		}

		public interface ITapUtensil :
			IINputHandler, IPointerUpHandler, IPointerDownHandler,
			IEventSystemHandler {
			void DoFirtsTouch();
		}

		public static void RegisterClickable(IInteractiveObject interactiveItem, GameObject go) {
			if (interactiveItem is ITouchDownIteractive) {
				InitHandler<DownUntensilHandler>(interactiveItem, go);
			}
			if (interactiveItem is ITochUpIteractive) {
				InitHandler<TapUtensilHandler>(interactiveItem, go);
			}
		}

		private static void InitHandler<T>(IInteractiveObject interactiveItem, GameObject go) 
			where T : MonoBehaviour, IINputHandler {
			var inputHandler = go.GetComponent<T>();
			if (inputHandler == null) {
				inputHandler = go.AddComponent<T>();
			}
			inputHandler.Init(interactiveItem);
		}

		public class TapCounter {
			private float downTime;
			private bool isFirst;
			private bool isSecond;

			/// <summary>
			/// Measured from the first down: with a 0.3 s threshold, downs at 1.0 and 1.2 and a
			/// release at 1.25 make a double tap.
			/// </summary>
			private bool isDoubleClick => Time.unscaledTime - downTime <= deltaDouble;

			public bool CheckIsDouble() {
				return isSecond && isDoubleClick;
			}

			/// <summary>
			/// A down that comes after the threshold restarts as a new first touch.
			/// </summary>
			public void OnPointerDown() {
				if (isFirst) {
					if (!isDoubleClick) {
						DoFirtsTouch();
					} else {
						isSecond = true;
					}
				} else {
					DoFirtsTouch();
				}
			}

			public void DoFirtsTouch() {
				downTime = Time.unscaledTime;
				isFirst = true;
				isSecond = false;
			}			
			
			public void DropTouches() {
				isFirst = false;
				isSecond = false;
			}
		}

	}
}
