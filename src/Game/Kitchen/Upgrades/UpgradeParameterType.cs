/*
 * Kinds of upgrade parameter an IUpgradeParameters can report.
 */
namespace Game.Kitchen.Upgrades
{
    public enum UpgradeParameterType
    {
        ProductPrice,   //+money
        CookingTime,    //-time
        Quantity        //+visitors
    }
}
