/*
 * Buys an upgrade, reporting CanBought and an UpgradePrice.
 */
namespace Game.Kitchen.Upgrades.Behaviour
{
    public interface IUpgradePurchaser
    {
        void DoPurchase();
        bool CanBought { get; }
        AvailableUpgradePurchaser.UpgradePrice Price { get; }
    }
}
