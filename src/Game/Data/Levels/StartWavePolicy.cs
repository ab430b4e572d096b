/*
 * Immediate or EmtyKitchen: two policies for when a visitor wave may start.
 */
namespace Game.Data.Levels
{
    public enum StartWavePolicy
    {
        Immediate,
        EmtyKitchen
    }
}
