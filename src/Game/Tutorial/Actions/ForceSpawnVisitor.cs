/*
 * Asks the scene's LevelController to spawn a visitor at once; it throws if no LevelController is
 * loaded.
 */
using Game.Levels;

namespace Game.Tutorial.Actions
{
    public class ForceSpawnVisitor : TutorialAction
    {
        protected override void PlayAction(TutorialBlock tutorialBlock)
        {
            UnityEngine.Object.FindObjectOfType<LevelController>().ForceSpawnVisitor();
        }
    }
}
