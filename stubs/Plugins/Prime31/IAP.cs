// Stand-in for Prime31's cross-platform IAP (Android side). The store answers unpaid: every purchase fails
// (purchaseFailedEvent and the callback get the reason) and nothing is owned. A purchase answers on the next frame,
// as the real store answers later. Only a test's own call to SetPaid(true) makes the store take payment: a purchase
// then succeeds with a receipt (purchaseSucceededEvent), and the product is owned until consumed (a managed one stays).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public static class IAP
	{
		const int BillingError = 6;

		public static readonly List<GooglePurchase> androidPurchasedItems = new List<GooglePurchase>();

		public static void requestProductData(string[] iosProductIdentifiers, string[] androidSkus, Action<List<IAPProduct>> completionHandler)
		{
			var products = new List<IAPProduct>();
			foreach (string sku in androidSkus ?? new string[0])
				products.Add(new IAPProduct());
			completionHandler?.Invoke(products);
		}

		static bool paid;
		static int orders;

		// For tests only: whether the store takes payment from now on.
		public static void SetPaid(bool takesPayment) => paid = takesPayment;

		public static void purchaseConsumableProduct(string productId, Action<bool, string> completionHandler) => Purchase(productId, string.Empty, completionHandler);

		public static void purchaseNonconsumableProduct(string productId, Action<bool, string> completionHandler) => Purchase(productId, "nonconsume", completionHandler);

		static void Purchase(string productId, string payload, Action<bool, string> completionHandler)
		{
			if (!paid)
			{
				Decline(productId, completionHandler);
				return;
			}
			NextFrame.Post(() =>
			{
				string orderId = "GPA.local-" + ++orders;
				var purchase = new GooglePurchase(orderId, productId, payload,
					"{\"orderId\":\"" + orderId + "\",\"productId\":\"" + productId + "\",\"purchaseState\":0}", "unsigned");
				androidPurchasedItems.Add(purchase);
				GoogleIABManager.OnPurchaseSucceeded(purchase);
				completionHandler?.Invoke(true, null);
			});
		}

		public static void restoreCompletedTransactions(Action<string> completionHandler)
		{
			completionHandler?.Invoke(androidPurchasedItems.Count + " purchases restored");
		}

		static void Decline(string productId, Action<bool, string> completionHandler)
		{
			NextFrame.Post(() =>
			{
				string error = "Purchase failed for " + productId + ": payment declined (no store here)";
				GoogleIABManager.OnPurchaseFailed(error, BillingError);
				completionHandler?.Invoke(false, error);
			});
		}
	}
}
