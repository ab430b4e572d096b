/*
 * Offers a ready product, sends it to a target, or hears of refusal.
 */
namespace Game.Kitchen.Core
{
    public interface IProductSource
    {
        IProduct GetReadyProduct();
        void TransferProductTo(IProductTransferTarget target);
        void CantConsumeProduct();
    }
}
