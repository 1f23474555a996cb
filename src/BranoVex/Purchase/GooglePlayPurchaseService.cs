/*
 * Handles Google Play in-app purchases through the Prime31 GoogleIAB plugin. Initialisation first
 * subscribes to GoogleIABManager events and then starts the billing service with the public key
 * from ServiceIAP. A successful purchase sends an analytics event and then passes the receipt to
 * the game server in CM_GOOGLE_APP_PURCHASE. Revalidation and restore both replay stored purchases
 * through that same success handler; the developer payload "nonconsume" decides which of the two
 * paths takes an item.
 */
using EatMe.Scripts.Util;
using BranoVex.Network;
using BranoVex.Network.Packets;
using Prime31;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using Calleza.Packets;
using BranoVex.InAppPurchase;
using EatMe.Analytics;
using Toolbox.Util;
using Debug = Toolbox.Util.Debug;
namespace BranoVex.Purchase {
    public class GooglePlayPurchaseService : MobilePurchaseService {
        /// <summary>
        /// Callbacks are registered before init so that billing-supported and billing-failure
        /// events raised by init have handlers.
        /// </summary>
        protected override void InitializePurchaseService() {
            RegisterCallbacks();

            AttemptInitGooglePurchases();
        }

        private void RegisterCallbacks() {
            GoogleIABManager.purchaseFailedEvent += OnPurchasedFailed;
            GoogleIABManager.purchaseSucceededEvent += OnPurchaseSucceeded;
            GoogleIABManager.consumePurchaseSucceededEvent += OnConsumeSucceeded;
            GoogleIABManager.consumePurchaseFailedEvent += OnConsumeFailed;

            // Marks billing as enabled once the plugin reports support.
            GoogleIABManager.billingSupportedEvent += () => {
                SetBillingEnabled(true);
            };
            GoogleIABManager.billingNotSupportedEvent += BillingNotSupportedEvent;
            GoogleIABManager.queryInventoryFailedEvent += OnInventoryReceivedFailed;
            GoogleIABManager.queryInventorySucceededEvent += OnInventoryReceivedSuccess;
        }

        [PacketListener]
        private void OnHideAdsPacket(SM_HIDE_ADS pakcet) {
        }

        private void OnInventoryReceivedSuccess(System.Collections.Generic.List<GooglePurchase> arg1, System.Collections.Generic.List<GoogleSkuInfo> arg2) {
            Debug.Log("Successfully queried Google Player inventory!", Debug.Tag.NONE);
        }

        override protected void RevalidatePurchaseReceipts() {
            // A purchase is resent only if it is in the Purchased state, its orderId is not in
            // ValidatedOrderIds and its payload is not "nonconsume"; such items are left to
            // RestorePurchases.
            foreach (var purchase in IAP.androidPurchasedItems) {
                if (purchase.purchaseState == GooglePurchase.GooglePurchaseState.Purchased
                    && !ValidatedOrderIds.Contains(purchase.orderId)
                && purchase.developerPayload != "nonconsume") {
                    Debug.Log("Revalidate-Purchase: " + purchase, Debug.Tag.NONE);
                    OnPurchaseSucceeded(purchase);
                }
            }
        }

        private void BillingNotSupportedEvent(string msg) {
            Debug.Log("Billing not supported: " + msg, Debug.Tag.NONE);

            //sometimes the SecurityException error is thrown, looks like this requires a few re - tries.
            TaskManager.AddTask(AttemptInitGooglePurchases, 2000);
        }

        void OnApplicationQuit() {
            // Releases the plugin's billing service binding when the application quits.
            GoogleIAB.unbindService();
        }

        private void AttemptInitGooglePurchases() {
            GoogleIAB.init(MonoSingleton<ServiceIAP>.Instance.GooglePlayPublicKey);
        }

        override protected void ConsumeProduct(string purchaseId) {
            Debug.Log("Consuming product: " + purchaseId, Debug.Tag.NONE);
            GoogleIAB.consumeProduct(purchaseId);
        }

        private void OnInventoryReceivedFailed(string error) {
            Debug.LogError("An error occurred retreiving Google Play's product info: " + error);
        }

        private void OnPurchaseSucceeded(GooglePurchase purchaseInfo) {
            Debug.Log("Sending purchase receipt for server validation:" + purchaseInfo, Debug.Tag.NONE);

            // An unknown productId skips only the analytics event; the receipt is still sent to
            // the server below.
            AppProduct product = MonoSingleton<ServiceIAP>.Instance.Products.FirstOrDefault(x => x.productId == purchaseInfo.productId);
            if (product != null) {
                // Cost is multiplied by 100 and truncated to an int before it is reported.
                BranoVex.Util.Singleton<AnalyticsService>.Instance.SendPurchaseEvent((int)(product.Cost * 100), product.NameForDisplay, MonoSingleton<ServiceIAP>.Instance.GetPurchaseRefSource(), purchaseInfo.originalJson, purchaseInfo.signature);
            } else {
                Debug.LogWarning("Product not found for purchase:" + purchaseInfo.orderId + " product:" + purchaseInfo.productId);
            }

            // The signature goes in reciptData and the original JSON in signedData, so the server
            // receives both parts of the Google receipt.
            BranoVex.Network.Server.INSTANCE.SendPacket(new CM_GOOGLE_APP_PURCHASE() { reciptData = purchaseInfo.signature, signedData = purchaseInfo.originalJson });
        }

        override public void RestorePurchases() {
            Debug.Log("Restoring purchased items :" + IAP.androidPurchasedItems.Count, Debug.Tag.NONE);

            // Only "nonconsume" items are restored, the same set that revalidation leaves out.
            foreach (var product in IAP.androidPurchasedItems.Where(p => p.developerPayload == "nonconsume")) {
                Debug.Log("Submitting restore purchase for : " + product, Debug.Tag.NONE);
                OnPurchaseSucceeded(product);
            }
        }

        private void OnConsumeFailed(string error) {
            Debug.Log("An error occured conusming the product: " + error, Debug.Tag.NONE);
        }

        private void OnConsumeSucceeded(GooglePurchase purchaseInfo) {
            Debug.Log("Product was successfully consumed!: " + purchaseInfo, Debug.Tag.NONE);
        }

        private void OnPurchasedFailed(string error, int errorCode) {
            Debug.Log("Purchase failed: " + error + " errorCode: " + errorCode, Debug.Tag.NONE);
        }
    }
}
