/*
 * Customization states that an effect is picked for, Invisible through Building.
 */
namespace Game.CityScene.Customization
{
    public enum EffectForState
    {
        Invisible,
        Default,
        Falling,
        Building
    }
}
