// Stand-in for Prime31's Google In-App Billing plug-in: GoogleIAB. Billing is supported as soon as init is called;
// nothing is ever owned (every purchase is declined), so consuming a product fails.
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
			GoogleIABManager.OnConsumeFailed("Item not owned: " + productId);
		}

		public static void unbindService() { }
	}
}
