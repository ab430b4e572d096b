// Engine stand-in: Unity IAP's UnityEngine.Purchasing.Extension namespace: the purchasing module interface.
namespace UnityEngine.Purchasing.Extension
{
    /// <summary>A store module passed to ConfigurationBuilder.Instance; the stand-in's modules configure nothing.</summary>
    public interface IPurchasingModule
    {
    }
}
