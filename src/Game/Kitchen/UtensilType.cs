/*
 * Marks a utensil as Common, a NewUpgrade or an OldUpgrade.
 */
namespace Game.Kitchen {
    public enum UtensilType
    {
        Common,
        NewUpgrade,
        OldUpgrade
    }
}
