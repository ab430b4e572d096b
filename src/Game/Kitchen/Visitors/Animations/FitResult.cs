/*
 * Time scale and loop count, matching the IVisitorAnimationPlayer.Play parameters.
 */
namespace Game.Kitchen.Visitors.Animations
{
    public struct FitResult
    {
        public float timeScale;
        public int loopsTotal;
    }
}
