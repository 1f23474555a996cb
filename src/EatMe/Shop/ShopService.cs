/*
 * Turns in-app store products into shop items and hands them to the shop controller and the
 * game-over screen, and tracks a set of daily sale items sent by the server. A daily sales packet
 * rebuilds the daily items, sets the seconds left until the end of the server day, then runs the
 * same refresh used for product updates. That refresh restarts a one-second countdown that pushes
 * the remaining time to the controller. Successful purchase packets mark matching daily items as
 * bought and resend them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using BranoVex.Util;

namespace EatMe.Shop
{
	public class ShopService : Singleton<ShopService>
	{
		private BranoVex.Util.TaskManager.RepeatableTask dailyItemCountdown;
		/// <summary>
		/// Seconds left until 23:59:59 of the current server day; set by the daily sales packet and
		/// decremented by the countdown task.
		/// </summary>
		private long dailyItemTimeLeftInSec;
		private readonly ShopController shopController = new ShopController();
		/// <summary>
		/// Keyed by productId and cleared whenever a new daily sales packet arrives, so it holds
		/// only the latest day's items.
		/// </summary>
		private readonly Dictionary<string, DailyShopItem> dailyShopItems = new Dictionary<string, DailyShopItem>();

		public ShopService()
		{
		}

		protected override void OnInitialized()
		{
			base.OnInitialized();
			EatMe.Scripts.Util.MonoSingleton<BranoVex.InAppPurchase.ServiceIAP>.Instance.OnProductsUpdated +=  OnProductsUpdated;
			// Registering this instance lets the PacketListener-marked handlers below receive
			// server packets.
			BranoVex.Network.Server.INSTANCE.RegisterPacketListeners(this);
		}

		private void OnProductsUpdated()
		{
			List<ShopItem> shopItems = new List<ShopItem>();
			foreach (BranoVex.InAppPurchase.AppProduct appProduct in EatMe.Scripts.Util.MonoSingleton<BranoVex.InAppPurchase.ServiceIAP>.Instance.Products)
			{
				// Daily-chips products are left out here; they reach the shop only through the
				// daily sales packet.
				if (appProduct.MarketType != Calleza.Enums.MarketType.DAILY_CHIPS_STORE && IsShopProduct(appProduct.ProductType))
				{
					shopItems.Add(CreateShopItem<ShopItem>(appProduct));
				}
			}

			if (dailyItemTimeLeftInSec > 0)
			{
				// Cancelling the previous task before adding a new one keeps a single countdown,
				// so the time drops by one per tick rather than once per task.
				if (dailyItemCountdown != null)
				{
					dailyItemCountdown.Cancel();
				}

				dailyItemCountdown = EatMe.Scripts.Util.MonoSingleton<BranoVex.Util.TaskManager.UnityTaskManager>.Instance.AddRepetableTask(DailyItemTimeCountdown, 1000, false);
			}

			shopController.SetShopItems(shopItems.ToArray());
			Singleton<EatMe.GameOver.ServiceGameOver>.Instance.UpdateShopItemList(shopItems.ToArray());

			if (dailyShopItems.Count > 0)
			{
				shopController.SetDailyItems(dailyShopItems.Values.ToArray());
			}
		}

		private bool IsShopProduct(Calleza.Enums.ProductType productType)
		{
			// The enum's default value is accepted alongside the three named types.
			return productType == Calleza.Enums.ProductType.CHEST
				|| productType == default(Calleza.Enums.ProductType)
				|| productType == Calleza.Enums.ProductType.PREMIUM_CURRENCY
				|| productType == Calleza.Enums.ProductType.SKIN;
		}

		private bool DailyItemTimeCountdown()
		{
			dailyItemTimeLeftInSec--;
			shopController.UpdateDailyItemTimer(dailyItemTimeLeftInSec);
			// Returns true while seconds remain after the decrement.
			return dailyItemTimeLeftInSec > 0;
		}

		private T CreateShopItem<T>(BranoVex.InAppPurchase.AppProduct appProduct) where T : ShopItem, new()
		{
			T shopItem = new T();
			// For ITEM products ExtraVal1 packs id and rarity: 137 gives id floor(13.7) = 13 and
			// rarity 137 % 10 = 7; other types take ItemId but still read rarity from ExtraVal1.
			int itemId = appProduct.ProductType == Calleza.Enums.ProductType.ITEM ? (short)Mathf.FloorToInt(appProduct.ExtraVal1 / 10.0F) : appProduct.ItemId;
			shopItem.ItemId = itemId;
			shopItem.ItemRarity = (Calleza.Enums.Rarity)(appProduct.ExtraVal1 % 10);
			shopItem.ItemName = appProduct.ProductType == Calleza.Enums.ProductType.ITEM ? FishBowl.ItemNameHelper.ToItemNameStr(itemId) : appProduct.NameForDisplay;
			shopItem.ItemPrice = appProduct.PriceValue;
			shopItem.itemType = appProduct.ProductType;
			shopItem.NewPrice = appProduct.Cost;
			shopItem.CountMod = appProduct.CountMod;
			shopItem.ItemExtraValue = appProduct.Amount;
			// Premium-currency store prices in shells, daily-chips store in coins, anything else
			// in won.
			shopItem.PriceCurrency = appProduct.MarketType == Calleza.Enums.MarketType.PREMIUM_CURRENCY_STORE
				? CurrencyType.SHELLS : 
				appProduct.MarketType == Calleza.Enums.MarketType.DAILY_CHIPS_STORE ? CurrencyType.COINS : CurrencyType.WON;
			shopItem.ProductId = appProduct.productId;
			return shopItem;
		}

		public void RegisterShopView(IShopView shopView)
		{
			shopController.SetView(shopView);
		}

		public void SetShopListFocusTo(Calleza.Enums.ProductType type)
		{
			shopController.SetShopListFocusTo(type);
		}

		public ShopItem GetFishSkinShopItem(int skinId)
		{
			return shopController.GetFishSkinShopItem(skinId);
		}

		public void SendSuccessfulVideoAdWatchedEvent()
		{
			BranoVex.Network.Server.INSTANCE.SendPacket(new Calleza.Packets.CM_WATCHED_VIDEO());
			Singleton<EatMe.Analytics.AnalyticsService>.Instance.LogIncreaseShells(EatMe.Scripts.Util.MonoSingleton<EatMe.Config.ConfigService>.Instance.GetConfigInt(EatMe.Config.ConfigNames.WATCH_VIDEO_REWARD), BranoVex.InAppPurchase.AcquireItemSource.WATCH_VIDEO.ToString(), "DEFAULT");
		}

		[BranoVex.Network.Packets.PacketListener]
		private void OnReceiveDailyhopData(Calleza.Packets.SM_DAILY_SALES dailyShopData)
		{
			BranoVex.Util.Debug.Log("Received daily items packetE: " + dailyShopData.dailySales.Length);
			dailyShopItems.Clear();
			foreach (Calleza.Packets.DailySaleData shopData in dailyShopData.dailySales)
			{
				DailyShopItem dailyShopItem = CreateShopItem<DailyShopItem>(EatMe.Scripts.Util.MonoSingleton<BranoVex.InAppPurchase.ServiceIAP>.Instance.Products.Find(p => p.productId == shopData.productId));
				dailyShopItem.AlreadyBought = shopData.alreadyBought;
				// A repeated productId overwrites the earlier entry, so the last one in the packet
				// wins.
				dailyShopItems[shopData.productId] = dailyShopItem;
			}

			// Example: server time 14:30:00 gives 23:59:59 minus 14:30:00 = 34199 seconds.
			dailyItemTimeLeftInSec = (long)(BranoVex.Network.Server.INSTANCE.ServerTime.Date.AddHours(23).AddMinutes(59).AddSeconds(59) - BranoVex.Network.Server.INSTANCE.ServerTime).TotalSeconds;
			OnProductsUpdated();
		}

		[BranoVex.Network.Packets.PacketListener]
		private void OnPurchaseItem(Calleza.Packets.SM_PURCHASE_RESULT purchaseResult)
		{
			DailyShopItem dailyItem;
			// Only successful results for a current daily item change state; other purchases are
			// ignored here.
			if (purchaseResult.result == Calleza.Enums.PurchaseResult.SUCCESSFUL && dailyShopItems.TryGetValue(purchaseResult.productId, out dailyItem))
			{
				dailyItem.AlreadyBought = true;
				shopController.SetDailyItems(dailyShopItems.Values.ToArray());
			}
		}

		public void BuyDailyShopItem(string productId)
		{
			BranoVex.Network.Server.INSTANCE.SendPacket(new Calleza.Packets.CM_DAILY_PURCHASE() { productId = productId });
			// The productId must be a current daily item, or the dictionary lookup throws; the
			// price is truncated to int for logging.
			Singleton<EatMe.Analytics.AnalyticsService>.Instance.LogDecreaseCoins((int)dailyShopItems[productId].ItemPrice, BranoVex.InAppPurchase.AcquireItemSource.DAILY_SHOP.ToString(), productId);
		}
	}
}
