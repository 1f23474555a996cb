using System;
using System.Linq;
using BranoVex.Network;
using BranoVex.Network.Packets;
using Calleza.Packets;
using Debug = BranoVex.Util.Debug;

namespace BranoVex.InAppPurchase
{
	public class EatMeServiceIAP : ServiceIAP
	{
		private const string DEFAULT_SOURCE = "DEFAULT";

		private Enum purchaseSource;

		protected override void Awake()
		{
			base.Awake();
			Server.INSTANCE.RegisterPacketListeners(this);
		}

		public override void SetPurchaseSource(Enum value)
		{
			purchaseSource = value;
		}

		public override string GetPurchaseRefSource()
		{
			return purchaseSource != null ? purchaseSource.ToString() : DEFAULT_SOURCE;
		}

		protected override void OnSuccessfulPurchase(string productId)
		{
			Debug.Log("Purchase of " + productId + " done, source: " + GetPurchaseRefSource());
			purchaseSource = null;
		}

		protected override void OnRestorePurchaseDone()
		{
			Debug.Log("Restoring purchases requested");
		}

		[PacketListener]
		private void OnReceivePurchasesConfiguration(SM_PURCHASES_CONFIGURATION packet)
		{
			Products = packet.purchaseConfiguration.Select(data =>
			{
				AppProduct product = new AppProduct(data.productId);
				product.InitProduct(data);
				return product;
			}).ToList();
			BroadcastProductsUpdated();
		}
	}
}
