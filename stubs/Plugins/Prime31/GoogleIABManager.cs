// Stand-in for Prime31's Google In-App Billing plug-in: GoogleIABManager, the billing events.
using System;
using System.Collections.Generic;

namespace Prime31
{
	public static class GoogleIABManager
	{
		public static event Action billingSupportedEvent;
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<GooglePurchase> purchaseSucceededEvent;
		public static event Action<string, int> purchaseFailedEvent;
		public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
		public static event Action<string> consumePurchaseFailedEvent;

		internal static void OnBillingSupported() => billingSupportedEvent?.Invoke();
		internal static void OnPurchaseFailed(string error, int code) => purchaseFailedEvent?.Invoke(error, code);
		internal static void OnConsumeFailed(string error) => consumePurchaseFailedEvent?.Invoke(error);
		internal static void OnPurchaseSucceeded(GooglePurchase purchase) => purchaseSucceededEvent?.Invoke(purchase);
		internal static void OnConsumeSucceeded(GooglePurchase purchase) => consumePurchaseSucceededEvent?.Invoke(purchase);
	}
}
