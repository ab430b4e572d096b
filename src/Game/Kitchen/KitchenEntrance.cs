/*
 * Kitchen entrances numbered from 1, so the default value 0 names neither.
 */
namespace Game.Kitchen {
    
    public enum KitchenEntrance
    {
        Left=1,
        Right=2
    }
}
