/*
 * Temporary helper object that blocks UI touches while a tutorial waits to start. It waits until
 * the loader screen is gone or hidden, then for the given seconds. After that it unblocks touches,
 * runs the callback and destroys itself.
 */
using System.Collections;
using Core.UI;
using UI.Startup;
using UnityEngine;

namespace Game.Tutorial
{
	public class TutorialDelayObject : MonoBehaviour
	{
		public void Init(float seconds, System.Action onFinish)
		{
			PopupController.main.blockUITouch = true;
			StartCoroutine(WaitForSeconds(seconds, onFinish));
		}
		
		IEnumerator WaitForSeconds(float seconds, System.Action onFinish)
		{
			var loadingScreen = FindObjectOfType<LoaderScreen>();

			// The loader screen is looked up once, at the start. Unity's null check turns true
			// once it is destroyed, which ends the wait.
			yield return new WaitWhile(() => loadingScreen != null && loadingScreen.gameObject.activeSelf);
			yield return new WaitForSeconds(seconds);
			PopupController.main.blockUITouch = false;
			onFinish?.Invoke();
			Destroy(gameObject);
		}
	}
}
