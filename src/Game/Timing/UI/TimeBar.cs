/*
 * Base for timer bar views: Fill takes a fill amount and Colorize swaps the bar's sprite.
 */
using UnityEngine;

namespace Game.Timing.UI {
  public abstract class TimeBar : MonoBehaviour {
    public abstract void Fill(float percent);

    public abstract void Colorize(Sprite sprite);
  }
}
