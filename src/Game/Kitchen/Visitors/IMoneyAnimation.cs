/*
 * Touch-down interactive that plays an animation for a visitor's money amount.
 */
namespace Game.Kitchen.Visitors
{
    public interface IMoneyAnimation : Input.ITouchDownIteractive
    {
        void PlayAnimation(int visitorMoney);
    }
}
