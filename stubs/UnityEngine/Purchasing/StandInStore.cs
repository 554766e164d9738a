// Stand-in for Unity IAP (billing): the test switch. Every purchase is answered unpaid unless a test sets PayNextPurchase, which makes
// only the next purchase succeed, with a receipt.
namespace UnityEngine.Purchasing
{
    public static class StandInStore
    {
        public static bool PayNextPurchase;
    }
}
