/*
 * Abstract base for the in-app purchase singleton, which platform subclasses complete by supplying
 * initialization, receipt revalidation and product consumption. On Start it reloads the persisted
 * validated order ids and then calls the subclass initializer. The subclass reports billing
 * through SetBillingEnabled, which starts a loop that loads product data through IAP, retrying
 * every 5 s until data arrives, and then revalidates receipts. Purchases pass through
 * CanMakePurchase, the IAP plugin callback and OnPurchaseComplete, and isPurchasing blocks a
 * second purchase while one is running. Server validation arrives as SM_PURCHASE_RESULT packets;
 * an OK result stores the transaction id in PlayerPrefs and raises OnSuccessfulPurchase.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EatMe.Scripts.Util;
using Calleza.Enums;
using Calleza.Packets;
using BranoVex.Network;
using BranoVex.Network.Packets;
using Prime31;
using UnityEngine;
using Debug = BranoVex.Util.Debug;
using BranoVex.InAppPurchase;
using BranoVex.Util.TaskManager;

namespace BranoVex.Purchase
{
	public abstract class MobilePurchaseService: MonoSingleton<MobilePurchaseService>, IMobilePurchaseService {
		// If we try to get product data for too long, the user has most likely not enabled
		// billing yet
		private const int REPEAT_REQUEST_PRODUCT_DATA_MS = 5 * 1000;

		// The players preferences key for the consumed order id
		private const string CONSUMED_ORDER_IDS_PREF = "CONSUMED_ORDER_IDS";

		/// <summary>
		/// Tracks receipt loading. It leaves WAITING_FOR_BILLING_ENABLED at most once, when
		/// SetBillingEnabled schedules the first load, and reaches REVALIDATION_SUCCESS when
		/// product data returns. Nothing moves it back.
		/// </summary>
		private enum RevalidateReceiptState
		{
			WAITING_FOR_BILLING_ENABLED,
			LOADING_RECEIPTS,
			REVALIDATION_SUCCESS
		}

		public event Action<string> OnSuccessfulPurchase;

		private bool BillingEnabled = false;
		private DateTime validatingStartTime;
		/// <summary>
		/// Set right after a purchase request is issued and cleared in OnPurchaseComplete; while it
		/// is true, CanMakePurchase refuses new purchases.
		/// </summary>
		private bool isPurchasing = false;
		private DateTime purchaseStartTime;
		private bool isInitialized = false;
		private RevalidateReceiptState revalidateReceiptState = RevalidateReceiptState.WAITING_FOR_BILLING_ENABLED;

		/// <summary>
		/// Transaction ids already rewarded, mirrored in PlayerPrefs as one colon-separated string;
		/// duplicates are not filtered out.
		/// </summary>
		protected readonly List<string> ValidatedOrderIds = new List<string>();

		/// <summary>
		/// Shared scheduler used to run LoadPurchaseReceipts after a delay given in milliseconds.
		/// </summary>
		protected UnityTaskManager TaskManager
		{
			get { return MonoSingleton<UnityTaskManager>.Instance; }
		}

		protected abstract void InitializePurchaseService();

		protected abstract void RevalidatePurchaseReceipts();

		protected abstract void ConsumeProduct( string productId );

		protected override void Awake()
		{
			base.Awake();
			// Registers this instance so that [PacketListener] methods such as
			// OnReceivedPurchaseResult receive server packets.
			Server.INSTANCE.RegisterPacketListeners( this );
		}

		/// <summary>
		/// Called by subclasses when the store reports billing status. BillingEnabled is updated on
		/// every call. The receipt load is scheduled 50 ms later only on the first call made while
		/// the component is enabled, because the state change stops any repeat.
		/// </summary>
		protected void SetBillingEnabled( bool status )
		{
			BillingEnabled = status;

			if( enabled && revalidateReceiptState == RevalidateReceiptState.WAITING_FOR_BILLING_ENABLED )
			{
				revalidateReceiptState = RevalidateReceiptState.LOADING_RECEIPTS;
				TaskManager.AddTask( LoadPurchaseReceipts, 50 );
			}
		}

		private void Start()
		{
			// SaveValidatedOrderId rewrites the whole pref from ValidatedOrderIds, so the list
			// must be filled before the store can report anything, or earlier ids would be lost on
			// the next save.
			LoadValidatedOrderIds();
			InitializePurchaseService();
		}

		private void LoadValidatedOrderIds()
		{
			// A missing key yields an empty string, and Split on it returns one empty element, so
			// the list then starts with one empty id.
			string validatedIds = PlayerPrefs.GetString( CONSUMED_ORDER_IDS_PREF, string.Empty );
			foreach( string id in validatedIds.Split( ':') )
			{
				ValidatedOrderIds.Add( id );
			}

			Debug.Log( "Loaded previously validated order id count: " + ValidatedOrderIds.Count );
		}

		[PacketListener]
		protected void OnReceivedPurchaseResult( SM_PURCHASE_RESULT packet )
		{
			// Only OK rewards the player; any other result is logged and the transaction id is not
			// recorded.
			if( packet.result == PurchaseResult.OK)
			{
				Debug.Log( "Successfully purchased " + packet.productId );
				RewardPlayerForPurchase( packet.productId, packet.transactionId );

				var product = MonoSingleton<ServiceIAP>.Instance.Products.First( x => x.productId == packet.productId );
			}
			else
			{
				Debug.Log( "Failed to validate purchase on server for: " + packet.transactionId );
			}
		}

		private void RewardPlayerForPurchase( string productId, string transactionId )
		{
			// The id is saved before the event fires, so listeners run after it is persisted.
			SaveValidatedOrderId( transactionId );

			if(  OnSuccessfulPurchase != null )
			{
				OnSuccessfulPurchase( productId );
			}
		}

		/// <summary>
		/// Appends the id and rewrites the whole pref; for example, a list of a and b plus c stores
		/// "a:b:c".
		/// </summary>
		protected void SaveValidatedOrderId( string consumedOrderId )
		{
			ValidatedOrderIds.Add( consumedOrderId );

			string consumedIds = ValidatedOrderIds[ 0 ];
			for( int i = 1; i < ValidatedOrderIds.Count; i++ )
			{
				consumedIds += ":" + ValidatedOrderIds[ i ];
			}

			PlayerPrefs.SetString( CONSUMED_ORDER_IDS_PREF, consumedIds );
		}

		/// <summary>
		/// Try to load the purchase receipts from the device's store.
		///
		/// If there is an error, it is most likely we are not yet allowed to make purchases
		/// on this device, so we should retry again after a wait time
		/// </summary>
		private void LoadPurchaseReceipts()
		{
			// Only products with an UNKNOWN market or the Apple store are requested.
			var productIds = MonoSingleton<ServiceIAP>.Instance.Products
				.Where( product => product.MarketType == MarketType.UNKNOWN ||
				                   product.MarketType == MarketType.APPLE_APP_STORE )
				.Select( product => product.productId ).ToArray();

			Debug.Log( "Trying to load product data for: " + productIds.Length );
			// Null or empty product data is treated as billing not yet ready and is retried every
			// REPEAT_REQUEST_PRODUCT_DATA_MS with no limit. The first non-empty answer ends the
			// loop and triggers the subclass revalidation.
			IAP.requestProductData( productIds, productIds, mobileProductInfos =>
			{
				if( mobileProductInfos == null || mobileProductInfos.Count == 0 )
				{
					Debug.Log( string.Format( "Failed to request product data and purchase receipts, trying again in {0}ms", REPEAT_REQUEST_PRODUCT_DATA_MS ) );
					TaskManager.AddTask( LoadPurchaseReceipts, REPEAT_REQUEST_PRODUCT_DATA_MS );
				}
				else
				{
					Debug.Log( "Successfully loaded product data! " + mobileProductInfos.Count + " packs" );
					revalidateReceiptState = RevalidateReceiptState.REVALIDATION_SUCCESS;
					RevalidatePurchaseReceipts();
				}
			} );
		}

		/// <summary>
		/// Starts a consumable purchase if CanMakePurchase allows it. On success the store callback
		/// first reports completion and then asks the subclass to consume the product.
		/// </summary>
		public void PurchaseConsumableProduct( string productId )
		{
			Debug.Log( "Attempting to purchase CONSUMABLE product: " + productId + ", BillingEnabled: " + BillingEnabled );
			if (CanMakePurchase())
			{
				IAP.purchaseConsumableProduct( productId, (success, error) =>
				{
					OnPurchaseComplete( success, error, productId );
					if( success )
					{
						ConsumeProduct( productId );
					}
				} );

				// Marks a purchase as running after the request is issued; OnPurchaseComplete in
				// the callback clears the mark.
				UpdatePurchaseState();
			}
		}

		/// <summary>
		/// Follows the same flow as consumables, but never consumes the product after success.
		/// </summary>
		public void PurchaseManagedProduct( string productId )
		{
			Debug.Log( "Attempting to purchase MANAGED product: " + productId + ", BillingEnabled: " + BillingEnabled );
			if( CanMakePurchase() )
			{
				IAP.purchaseNonconsumableProduct( productId, ( success, error ) =>
				{
					OnPurchaseComplete( success, error, productId );
				} );

				UpdatePurchaseState();
			}
		}

		/// <summary>
		/// Checks a running purchase first, then the editor, then billing; only the first failing
		/// check is logged.
		/// </summary>
		private bool CanMakePurchase()
		{
			var canMakePurchase = true;
			if( isPurchasing)
			{
				Debug.LogError( "Attempting to start a purchase when one is already in progress! This should not be happening" );
				canMakePurchase = false;
			}
			else if (Application.isEditor)
			{
				Debug.LogError( "Purchases not allowed in the editor" );
				canMakePurchase = false;
			}
			else if( !BillingEnabled )
			{
				Debug.LogError( "Billing is not yet enabled for this device" );
				canMakePurchase = false;
			}

			return canMakePurchase;
		}

		public virtual void RestorePurchases()
		{
			// This base version only logs the plugin's message; subclasses may override it.
			IAP.restoreCompletedTransactions( msg =>
			{
				Debug.Log( "Successfully restored purchases: " + msg );
			} );
		}

		private void UpdatePurchaseState()
		{
			isPurchasing = true;
			purchaseStartTime = DateTime.Now;
		}

		private void OnPurchaseComplete( bool success, string error, string productId )
		{
			isPurchasing = false;
			// A failure with null or empty error text keeps SUCCESS; only failures that carry text
			// are classified.
			var purchaseResult = AppStorePurchaseResult.SUCCESS;
			if( !success && !string.IsNullOrEmpty( error) )
			{
				purchaseResult = GetPurchaseError( error );
			}

			Debug.Log( "Finished Purchasing with result: " + purchaseResult );
			ProcessPurchaseResult( productId, purchaseResult );
		}

		private AppStorePurchaseResult GetPurchaseError( string error )
		{
			// Case-sensitive substring checks run in a fixed order and the first match wins; for
			// example, "Payment canceled" gives USER_CANCELLED and unmatched text gives OTHER.
			AppStorePurchaseResult result = AppStorePurchaseResult.OTHER;

			if( error.Contains( "canceled" ) )
			{
				result = AppStorePurchaseResult.USER_CANCELLED;
			}
			else if( error.Contains( "Cannot connect" ) )
			{
				result = AppStorePurchaseResult.CAN_NOT_CONNECT;
			}
			else if( error.Contains( "Item Already Owned" ) )
			{
				result = AppStorePurchaseResult.ITEM_ALREADY_OWNED;
			}

			return result;
		}

		/// <summary>
		/// Only ITEM_ALREADY_OWNED acts, by passing the product to the subclass's ConsumeProduct;
		/// every other result, including values with no case, does nothing.
		/// </summary>
		private void ProcessPurchaseResult( string productId, AppStorePurchaseResult purchaseResult )
		{
			switch (purchaseResult)
			{
				case AppStorePurchaseResult.SUCCESS:
					break;
				case AppStorePurchaseResult.OTHER:
					break;
				case AppStorePurchaseResult.ITEM_ALREADY_OWNED:
					ConsumeProduct( productId );
					break;
			}
		}
	}
}
