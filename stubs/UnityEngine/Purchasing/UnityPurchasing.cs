// Stand-in for Unity IAP (billing): UnityPurchasing.Initialize and the store it opens. The store initialises at once; a purchase is answered
// inside InitiatePurchase: unpaid (OnPurchaseFailed, PaymentDeclined) unless StandInStore.PayNextPurchase was set
// by a test, which pays that one purchase and hands ProcessPurchase the product with a receipt.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Debug.Log("UnityPurchasing: initialised with " + builder.products.Count + " products");
            var store = new Store(listener, builder.products);
            listener.OnInitialized(store, store);
        }

        class Store : IStoreController, IExtensionProvider
        {
            readonly IStoreListener listener;
            readonly List<Product> products;

            public Store(IStoreListener listener, List<Product> products) { this.listener = listener; this.products = products; }

            public void InitiatePurchase(string productId)
            {
                var product = products.Find(p => p.definition.id == productId);
                if (product == null) { listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable); return; }
                if (!StandInStore.PayNextPurchase)
                {
                    Debug.Log("UnityPurchasing: " + productId + " not paid");
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                StandInStore.PayNextPurchase = false;
                product.receipt = "{\"Store\":\"StandInStore\",\"TransactionID\":\"" + Guid.NewGuid().ToString("N") + "\",\"Payload\":\"" + productId + "\"}";
                Debug.Log("UnityPurchasing: " + productId + " paid");
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
        }
    }
}
