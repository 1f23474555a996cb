/*
 * Implements the purchase service interface for the Unity editor with methods that only log, so no
 * store is contacted and this class never raises OnSuccessfulPurchase.
 */
using System;
using UnityEngine;
using Debug = BranoVex.Util.Debug;

namespace BranoVex.Purchase
{
	public class UnityEditorPurchaseService: MonoBehaviour, IMobilePurchaseService
	{
		public event Action<string> OnSuccessfulPurchase;

		public void PurchaseManagedProduct( string productId )
		{
			Debug.Log( "Purchasing managed product!" + productId );
		}

		public void PurchaseConsumableProduct( string productId )
		{
			Debug.LogWarning( "Purchasing product: " + productId + " not allowed in the editor" );
		}

		public void RestorePurchases()
		{
			Debug.LogWarning( "Restoring purchases not allowed in editor" );
		}
	}
}
