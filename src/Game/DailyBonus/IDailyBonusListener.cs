/*
 * Gets daily bonus time as hours, minutes and seconds, plus an expiry notice.
 */
namespace Game.DailyBonus
{
    public interface IDailyBonusListener
    {
        void SetTime(int hours, int minutes, int seconds);
        void OnTimeExpired();
    }
}
