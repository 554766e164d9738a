// Stand-in for Unity IAP (billing): IStoreController, through which the game starts a purchase.
namespace UnityEngine.Purchasing
{
    public interface IStoreController
    {
        void InitiatePurchase(string productId);
    }
}
