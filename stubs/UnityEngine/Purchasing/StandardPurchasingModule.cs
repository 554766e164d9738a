// Stand-in for Unity IAP (billing): the store module handed to ConfigurationBuilder.
namespace UnityEngine.Purchasing
{
    public class StandardPurchasingModule
    {
        StandardPurchasingModule() { }

        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }
}
