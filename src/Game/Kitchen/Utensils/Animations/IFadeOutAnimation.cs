/*
 * Hides instantly, or fades out to an end value over a duration.
 */
namespace Game.Kitchen.Utensils.Animations
{
    public interface IFadeOutAnimation
    {
        void SetInvisible();
        void StartFadeOut(float endValue, float duration);
    }
}
