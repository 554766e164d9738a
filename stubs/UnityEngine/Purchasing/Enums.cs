// Stand-in for Unity IAP (billing): the kinds of product and the answers of the store.
namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum PurchaseFailureReason { ProductUnavailable, PaymentDeclined }

    public enum InitializationFailureReason { PurchasingUnavailable }
}
