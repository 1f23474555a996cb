// Stand-in for Prime31's Google In-App Billing plug-in: GooglePurchase, one purchase receipt (made only once a test
// has set the store paid, IAP.SetPaid).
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

		internal GooglePurchase(string orderId, string productId, string developerPayload, string originalJson, string signature)
		{
			this.orderId = orderId;
			this.productId = productId;
			this.developerPayload = developerPayload;
			this.originalJson = originalJson;
			this.signature = signature;
		}

		public override string ToString() => orderId + " " + productId;
	}
}
