// Stand-in for Prime31's Google In-App Billing plug-in: GooglePurchase, one purchase receipt.
namespace Prime31
{
	public class GooglePurchase
	{
		public enum GooglePurchaseState { Purchased, Canceled, Refunded }

		public string orderId { get; internal set; }
		public string productId { get; internal set; }
		public string developerPayload { get; internal set; }
		public GooglePurchaseState purchaseState { get; internal set; }
		public string originalJson { get; internal set; }
		public string signature { get; internal set; }

		public override string ToString() => string.Format("<GooglePurchase> orderId: {0}, productId: {1}, state: {2}, payload: {3}", orderId, productId, purchaseState, developerPayload);
	}
}
