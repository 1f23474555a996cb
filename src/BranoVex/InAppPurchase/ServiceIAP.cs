/*
 * Base for a single purchase service component that sends buy requests either to the game server
 * or to the platform billing service. It also notifies listeners when its product list changes.
 * Awake creates an empty product list, adds a Google Play purchase component and hooks that
 * component's success event to the subclass's OnSuccessfulPurchase. Subclasses supply
 * purchase-source tracking and the success and restore handlers.
 */
using System;
using BranoVex.Network;
using Calleza.Packets;
using Calleza.Enums;
using EatMe.Scripts.Util;
using BranoVex.Purchase;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using BranoVex.Util;

namespace BranoVex.InAppPurchase
{
	public abstract class ServiceIAP : MonoSingleton<ServiceIAP>, IServiceIAP
	{

		#region events

		public event Action OnProductsUpdated;

		#endregion
        public string GooglePlayPublicKey;

	    [HideInInspector]
		public List<AppProduct> Products;

		#region service properties

		protected IMobilePurchaseService PurchaseService;

		#endregion
		
		#region unity methods
		
		protected override void Awake()
		{
			base.Awake();
			Products = new List<AppProduct>();
			InitializePurchaseService();
            // Must come after InitializePurchaseService, because PurchaseService is null until
            // that component is added.
            PurchaseService.OnSuccessfulPurchase += this.OnSuccessfulPurchase;
		}
		
		#endregion
		#region purchase methods
		
		/// <summary>
		/// Passes the source to the subclass before the purchase starts.
		/// </summary>
		public void PurchaseConsumableProduct(string productId, Enum shopSource)
		{
			SetPurchaseSource(shopSource);
			PurchaseConsumableProduct(productId);
		}

		public virtual void PurchaseConsumableProduct(string productId)
		{
			if (string.IsNullOrEmpty(productId))
			{
				BranoVex.Util.Debug.LogWarning("Trying to purchase a product with empty productID");
				return;
			}

			// Looks the id up in Products. An id that is not in the list yields null and falls
			// through to the premium purchase packet below.
			AppProduct appProduct = Products.FirstOrDefault(p => p.productId == productId);

			// Daily chips store items go to the server as CM_DAILY_PURCHASE. Other known products
			// outside the premium currency store go to the platform service. Premium currency
			// store items and unknown ids go to the server as CM_PREMIUM_PURCHASE.
			if (appProduct != null && appProduct.MarketType == MarketType.DAILY_CHIPS_STORE)
			{
				BranoVex.Util.Debug.Log("Attempting to purchase DAILY_CHIPS_STORE product: " + productId);
				BranoVex.Network.Server.INSTANCE.SendPacket(new CM_DAILY_PURCHASE { productId = productId });
			}
			else if (appProduct != null && appProduct.MarketType != MarketType.PREMIUM_CURRENCY_STORE)
			{
				BranoVex.Util.Debug.Log("Attempting to purchase IAP product: " + productId);
				PurchaseService.PurchaseConsumableProduct(productId);
			}
			else
			{
				BranoVex.Util.Debug.Log("Attempting to purchase store product: " + productId);
				Server.INSTANCE.SendPacket(new CM_PREMIUM_PURCHASE { productId = productId });
			}
		}

		public void PurchaseManagedProduct(string productId)
		{
			PurchaseService.PurchaseManagedProduct(productId);
		}

		public void RestorePurchases()
		{
			PurchaseService.RestorePurchases();
			// Runs as soon as the restore request call returns, not from a result callback.
			OnRestorePurchaseDone();
		}

	    public abstract void SetPurchaseSource(Enum value);	

        public abstract string GetPurchaseRefSource();

        protected abstract void OnSuccessfulPurchase(string productId);

        protected abstract void OnRestorePurchaseDone();

        #endregion

		#region private methods

		void InitializePurchaseService()
		{
			PurchaseService = gameObject.AddComponent<GooglePlayPurchaseService>();
		}

		protected void BroadcastProductsUpdated()
		{
			// Skips the call when no listener is subscribed.
			if (OnProductsUpdated != null)
			{
				OnProductsUpdated();
			}
		}
		#endregion
	}
}
