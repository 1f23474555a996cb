/*
 * Holds one store product as the server configured it, with any active sale applied on top.
 * InitProduct copies a PurchaseConfigPacketData into the fields. SetSaleData later adds a
 * SalePacketData's multipliers and end time. Amount, Cost and IsOnSale read both sets of values.
 * Sticker and Icon ask the IAP popup controller's instance for a sprite each time they are read.
 */
using System;
using BranoVex.Util;
using BranoVex.Network;
using Calleza.Packets;
using Calleza.Enums;
using EatMe.Scripts.Util;
using UnityEngine;
 
namespace BranoVex.InAppPurchase
{
	[Serializable]
	public class AppProduct
	{

		#region fields

		public string productId;
		public string NameForDisplay;
		public int Count;
		public float CountMod;
		public ProductType ProductType;

		public bool IsHot;
		public int ItemId;
		public bool BestValue;

		public sbyte DisplayOrder;

		public string Currency;
		public MarketType MarketType;
		public string PriceToDisplay;
		public float PriceValue;

		public DateTime SaleEndTime;
		public long SaleId;
		/// <summary>
		/// Both sale multipliers start at 1, so Amount and Cost equal the base values until
		/// SetSaleData runs.
		/// </summary>
		public float SaleCountMod = 1f;
		public float SaleCostMod = 1f;

		public short ExtraVal1;
		public short ExtraVal2;

		public Sprite Sticker
		{
		    get { return PopupController<ControllerPopupIAP>.Instance.GetSticker(StickerType); }
		}

		public Sprite Icon
		{
		    get { return PopupController<ControllerPopupIAP>.Instance.GetIcon(productId); }
		}

		/// <summary>
		/// Floors the product of both multipliers. For example, Count 10, CountMod 1 and
		/// SaleCountMod 1.25 give 12.5, which returns 12.
		/// </summary>
		public int Amount { get { return Mathf.FloorToInt(Count * CountMod * SaleCountMod); } }

		/// <summary>
		/// Stays false while SaleId is 0, or once the local clock has passed the end time that
		/// SetSaleData set.
		/// </summary>
		public bool IsOnSale { get { return SaleId > 0 && DateTime.Now < SaleEndTime; } }

		public float Cost { get { return PriceValue * SaleCostMod; } }

		#endregion

		#region constructor

		public AppProduct(string id)
		{
			productId = id;
		}

		#endregion

		#region properties

		/// <summary>
		/// IsHot takes precedence over BestValue when both are set.
		/// </summary>
		public IAPStickerType StickerType { get { return IsHot ? IAPStickerType.HOT : (BestValue ? IAPStickerType.BEST_VALUE : IAPStickerType.NONE); } }

		#endregion

		public void InitProduct(PurchaseConfigPacketData purchasePacket)
		{
			productId = purchasePacket.productId;
			NameForDisplay = purchasePacket.name;
			Count = purchasePacket.count;
			CountMod = purchasePacket.countMod;
			ProductType = purchasePacket.productType;

			IsHot = purchasePacket.addsVipBadge;
			BestValue = purchasePacket.bestSeller;
			DisplayOrder = purchasePacket.displayOrder;

			PriceToDisplay = purchasePacket.priceToDisplay;
			Currency = purchasePacket.currency;
			MarketType = purchasePacket.marketType;

			// Relies on ProductType being assigned above. Skins combine two extra values, so 3 and
			// 2 give 3*4+2 = 14. Chests use the first extra value, and all other types use the
			// image id.
			ItemId = (ProductType == ProductType.SKIN) ? purchasePacket.productExtraVal*4 + purchasePacket.productExtraVal2 : ((ProductType == ProductType.CHEST) ? purchasePacket.productExtraVal : purchasePacket.imageId);

			PriceValue = purchasePacket.priceValue;

			ExtraVal1 = purchasePacket.productExtraVal;
			ExtraVal2 = purchasePacket.productExtraVal2;
		}

		public void SetSaleData(SalePacketData saleData)
		{
			SaleCostMod = saleData.costMod;
			SaleCountMod = saleData.bonusMod;
			// The end time counts from the local clock at the moment the sale data is applied.
			SaleEndTime = DateTime.Now.AddSeconds(saleData.timeToEndInSeconds);
			SaleId = saleData.saleId;
			// Needs PriceValue from InitProduct first. It replaces the display string with plain
			// float text, so a price of 4 with costMod 0.5 gives "2".
			PriceToDisplay = (PriceValue * SaleCostMod).ToString();
		}
	}
}
