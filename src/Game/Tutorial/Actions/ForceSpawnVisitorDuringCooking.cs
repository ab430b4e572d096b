/*
 * Spawns a visitor partway through a pan's cooking instead of at once. The action creates a new
 * GameObject carrying ForceSpawnVisitorCoroutineObject, because coroutines need a MonoBehaviour to
 * run on. That object waits until the pan's cookingTimeMoment reaches the moment set in the
 * tutorial settings, runs ForceSpawnVisitor, then destroys itself.
 */
using System.Collections;
using Game.Kitchen.Utensils;
using UnityEngine;

namespace Game.Tutorial.Actions
{
    public class ForceSpawnVisitorCoroutineObject : MonoBehaviour
    {
        public void PlayAction(TutorialBlock tutorialBlock)
        {
            StartCoroutine(WaitForTheMomentOfSpawn(tutorialBlock));
        }

        private IEnumerator WaitForTheMomentOfSpawn(TutorialBlock tutorialBlock)
        {
            // The pan is found once before waiting; the condition below then reads it every frame
            // until it no longer holds.
            ChildCookingUtensil pan = FindObjectOfType<ChildCookingUtensil>();
            float momentOfSpawn = GlobalSettings.main.tutorialSettings.momentOfSpawningDuringCooking;
            yield return new WaitWhile(() => pan.cookingTimeMoment < momentOfSpawn);
            new ForceSpawnVisitor().Start(tutorialBlock);
            // Removes the helper object once the visitor has been spawned, so each action leaves
            // nothing behind.
            Destroy(gameObject);
        }
    }

    public class ForceSpawnVisitorDuringCooking : TutorialAction
    {
        protected override void PlayAction(TutorialBlock tutorialBlock)
        {
            new GameObject().AddComponent<ForceSpawnVisitorCoroutineObject>().PlayAction(tutorialBlock);
        }
    }
}
