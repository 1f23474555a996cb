// Stand-in for Prime31's Google In-App Billing plug-in: GoogleIAB. Billing is supported as soon as init is called;
// a product is owned only once paid for (IAP.SetPaid, for tests); consuming it ends that, and consuming one not owned fails.
using UnityEngine;

namespace Prime31
{
	public static class GoogleIAB
	{
		public static void init(string publicKey)
		{
			Debug.Log("GoogleIAB: billing service bound");
			GoogleIABManager.OnBillingSupported();
		}

		public static void consumeProduct(string productId)
		{
			GooglePurchase owned = IAP.androidPurchasedItems.Find(p => p.productId == productId);
			if (owned == null)
			{
				GoogleIABManager.OnConsumeFailed("Item not owned: " + productId);
				return;
			}
			IAP.androidPurchasedItems.Remove(owned);
			GoogleIABManager.OnConsumeSucceeded(owned);
		}

		public static void unbindService() { }
	}
}
