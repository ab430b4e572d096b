/*
 * Currency kinds, each with its own explicit numeric value.
 */
namespace Game.Profiles
{
    public enum Currency
    {
        Gem = 10,
        Coins = 1000,
        Stars = 5
    }
}
