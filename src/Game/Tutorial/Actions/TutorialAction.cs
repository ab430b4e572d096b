/*
 * Base class for the scripted side effects of tutorial blocks; Start just forwards the block to
 * PlayAction, which each subclass implements.
 */
using Core;
using UnityEngine;

namespace Game.Tutorial.Actions
{
    public abstract class TutorialAction : MessengeHandler
    {
        public void Start(TutorialBlock tutorialBlock)
        {
            PlayAction(tutorialBlock);
        }

        protected abstract void PlayAction(TutorialBlock tutorialBlock);
    }
}
