// Stand-in for Unity IAP's UnityEngine.Purchasing.Extension: the store module types ConfigurationBuilder takes.
namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule
    {
    }

    public abstract class AbstractPurchasingModule : IPurchasingModule
    {
    }
}
