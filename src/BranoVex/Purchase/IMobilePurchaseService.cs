using System;

namespace BranoVex.Purchase
{
	public interface IMobilePurchaseService
	{
		event Action<string> OnSuccessfulPurchase;

		void PurchaseConsumableProduct(string productId);

		void PurchaseManagedProduct(string productId);

		void RestorePurchases();
	}
}
