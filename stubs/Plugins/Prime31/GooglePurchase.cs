// Stand-in for Prime31's Google In-App Billing plug-in: GooglePurchase, one purchase receipt (none is made here).
namespace Prime31
{
	public class GooglePurchase
	{
		public enum GooglePurchaseState { Purchased }

		public string orderId { get; }
		public string productId { get; }
		public string developerPayload { get; }
		public GooglePurchaseState purchaseState { get; }
		public string originalJson { get; }
		public string signature { get; }
	}
}
