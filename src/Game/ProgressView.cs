/*
 * Abstract MonoBehaviour contract for a progress display: completion, reset, fractional progress
 * updates, and a label with optional extra text.
 */
using UnityEngine;

namespace Game
{
    public abstract class ProgressView : MonoBehaviour
    {
        public abstract void OnProgressCompleted();
        public abstract void OnProgressReseted();
        public abstract void OnProgressUpdated(float percent);
        public abstract void SetLabelText(string txt = null, string addTxt = null);
    }
}
