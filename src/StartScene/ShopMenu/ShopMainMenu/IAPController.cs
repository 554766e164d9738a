/*
 * Connects Unity IAP with the game server. GetInstance lazily creates the single listener,
 * registers the three diamond packs and the gift as consumables, and starts store initialisation.
 * A purchase attempted before OnInitialized supplies the store controller only shows the store
 * error. When the store reports a purchase, ProcessPurchase saves the receipt to the pending file,
 * confirms the purchase to the store and hands the receipt to PostReceipt. Once the server accepts
 * it, the receipt leaves the file, and the new diamonds (plus the elves, for the gift) go to
 * DataController.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Purchasing;
using Common.Api;
using Common.Datacache;
using Common.Error;
using Common.Loading;
using Common.Network;

namespace StartScene.ShopMenu.ShopMainMenu
{
    /// <summary>
    /// Store purchases of the diamond packs and the pig gift. A paid purchase is kept as a pending
    /// receipt ("diamond" or "gift") until the game server accepts it; the login scene resends what
    /// is left.
    /// </summary>
    public class IAPController : IStoreListener
    {
        private const string GiftProductId = "gift";
        private static IAPController instance;
        /// <summary>
        /// Null until OnInitialized runs, and it stays null if initialisation fails.
        /// </summary>
        private IStoreController storeController;

        public static IAPController GetInstance()
        {
            if (instance == null)
            {
                instance = new IAPController();
                ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
                builder.AddProduct("diamond100", ProductType.Consumable);
                builder.AddProduct("diamond550", ProductType.Consumable);
                builder.AddProduct("diamond2500", ProductType.Consumable);
                builder.AddProduct(GiftProductId, ProductType.Consumable);
                // Initialisation is asynchronous, so this returns before the store answers.
                UnityPurchasing.Initialize(instance, builder);
            }
            return instance;
        }

        public void BuyDiamond(int gainDiamond)
        {
            // The product id is built from the pack size: 550 gives "diamond550", so only 100, 550
            // and 2500 match a registered product.
            Buy("diamond" + gainDiamond);
        }

        public void BuyGift()
        {
            Buy(GiftProductId);
        }

        private void Buy(string productId)
        {
            // Without a store controller, the tap shows the store error instead of starting a
            // purchase.
            if (storeController == null)
            {
                ApiController.GetInstance().StartCoroutine(ShowStoreError());
                return;
            }
            storeController.InitiatePurchase(productId);
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            storeController = controller;
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.Log("IAP initialize failed: " + error);
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            Debug.Log("IAP purchase failed: " + reason);
            ApiController.GetInstance().StartCoroutine(ShowStoreError());
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            // Any product other than the gift counts as a diamond pack.
            string productType = e.purchasedProduct.definition.id == GiftProductId ? "gift" : "diamond";
            string receipt = e.purchasedProduct.receipt;
            // The receipt is written to the file before it is posted, so a failed or interrupted
            // post still leaves it there.
            DataController.GetInstance().WriteNewPendingReceiptsToFile(productType, receipt);
            ApiController.GetInstance().StartCoroutine(PostReceipt(productType, receipt));
            // Complete tells the store the purchase is finished at once; from here on, the pending
            // file carries the purchase until the server accepts it.
            return PurchaseProcessingResult.Complete;
        }

        private IEnumerator PostReceipt(string productType, string receipt)
        {
            AccountIdentifier accountIdentifier = ApiController.GetInstance().GetCurrentAccountIdentifier();
            string certificate = ApiController.GetInstance().GetCurrentLoginCertificate();
            ResponseData<PostBuyDiamondData> diamondResp = new ResponseData<PostBuyDiamondData>();
            ResponseData<PostBuyGiftData> giftResp = new ResponseData<PostBuyGiftData>();
            ServerLoadingMenu.GetInstance().Active();
            if (productType == "gift")
            {
                yield return ApiRequst.GetInstance().PostBuyGift(accountIdentifier.userID, accountIdentifier.secret, certificate, receipt, giftResp);
            }
            else
            {
                yield return ApiRequst.GetInstance().PostBuyDiamond(accountIdentifier.userID, accountIdentifier.secret, certificate, receipt, diamondResp);
            }
            ServerLoadingMenu.GetInstance().Deactive();
            // Any status other than 100 counts as a failure.
            if ((productType == "gift" ? giftResp.Status : diamondResp.Status) != 100)
            {
                // The receipt stays pending and is sent again at the next login.
                yield return ShowStoreError();
                yield break;
            }

            AllPendingReceiptsData allPendingData = DatacacheController.GetInstance().GetPendingReceiptsFromFile();
            // Keeps every entry whose receipt string differs, so all entries with this exact
            // receipt are removed, duplicates included.
            allPendingData.receipts = Array.FindAll(allPendingData.receipts, data => data.receipt != receipt);
            DatacacheController.GetInstance().WritePendingReceiptsToFile(allPendingData);

            if (productType == "gift")
            {
                DataController.GetInstance().SetDiamond(giftResp.Data.Diamond);
                DataController.GetInstance().RefreshAllElfByAllTypeId(giftResp.Data.AllElfTypeId);
            }
            else
            {
                DataController.GetInstance().SetDiamond(diamondResp.Data.Diamond);
            }
            // Redraws the shop after the balances change.
            MainController.GetInstance().shopMainMenu.Refresh(true);
        }

        /// <summary>
        /// The store's error (Google Play, App Store, other stores), closed after 3.5 s.
        /// </summary>
        private IEnumerator ShowStoreError()
        {
            NetworkErrorStatus status = NetworkErrorStatus.IAPFailed;
            // Platforms other than Android and iPhone report the generic IAP failure.
            if (Application.platform == RuntimePlatform.Android)
            {
                status = NetworkErrorStatus.GooglePlayIAPFailed;
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                status = NetworkErrorStatus.AppleStoreIAPFailed;
            }
            ErrorMenu.GetInstance().ShowError((int)status, null, null);
            yield return new WaitForSecondsRealtime(3.5f);
            ErrorMenu.GetInstance().CloseError();
        }
    }
}
