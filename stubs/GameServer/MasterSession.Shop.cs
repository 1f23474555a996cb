// Stand-in for the game's auth and master server: the shop and free currency. The catalogue and the day's
// sales go out at login; bowls, coins and skins are bought with shells (CM_PREMIUM_PURCHASE), daily items with coins
// (CM_DAILY_PURCHASE), each refused when the balance is short; a store receipt (CM_GOOGLE_APP_PURCHASE) is granted once
// per order; a watched video (CM_WATCHED_VIDEO) gives shells up to the daily limit of the game settings.
using System;
using System.Linq;
using System.Text.Json;
using Calleza.Enums;
using Calleza.Packets;

namespace LocalServer
{
	public partial class MasterSession
	{
		private void LoginShop()
		{
			Send(new SM_PURCHASES_CONFIGURATION { purchaseConfiguration = GameData.Catalogue() });
			Send(DailySales());
		}

		private SM_DAILY_SALES DailySales()
		{
			var bought = account.DailyBoughtOn(GameData.SalesDay(GameServer.Now));
			return new SM_DAILY_SALES { dailySales = GameData.DailySales().Select(id => new DailySaleData { productId = id, alreadyBought = bought.Contains(id) }).ToArray() };
		}

		private void On(CM_PREMIUM_PURCHASE p)
		{
			PurchaseConfigPacketData product = GameData.Product(p.productId);
			if (product == null || product.marketType != MarketType.PREMIUM_CURRENCY_STORE)
			{
				Refuse(p.productId, "not sold for shells");
				return;
			}
			if (product.productType == ProductType.SKIN)
			{
				RunHooks("BuySkin", p);
				return;
			}
			int price = (int)product.priceValue;
			if (account.Shells < price)
			{
				Refuse(p.productId, "needs " + price + " shells, has " + account.Shells);
				return;
			}
			SM_FISHBOWL_SLOT slot = null;
			if (product.productType == ProductType.CHEST && (slot = account.PutBowl(product.productExtraVal)) == null)
			{
				Refuse(p.productId, "no empty bowl slot");
				return;
			}
			account.Shells -= price;
			Grant(product);
			if (slot != null)
			{
				Send(slot);
			}
			Send(new SM_PREMIUM_CURRENCY_UPDATED { premiumCurrency = account.Shells });
			Send(new SM_CHIPS_UPDATED { chips = account.Coins });
			Send(new SM_PURCHASE_RESULT { productId = p.productId, transactionId = "shop-" + account.Id + "-" + ++account.Purchases, result = PurchaseResult.SUCCESSFUL });
		}

		private void On(CM_DAILY_PURCHASE p)
		{
			PurchaseConfigPacketData product = GameData.Product(p.productId);
			var bought = account.DailyBoughtOn(GameData.SalesDay(GameServer.Now));
			if (product == null || !GameData.DailySales().Contains(p.productId) || bought.Contains(p.productId))
			{
				Refuse(p.productId, "not on sale today");
				return;
			}
			int price = (int)product.priceValue;
			if (account.Coins < price)
			{
				Refuse(p.productId, "needs " + price + " coins, has " + account.Coins);
				return;
			}
			account.Coins -= price;
			bought.Add(p.productId);
			Grant(product);
			Send(new SM_CHIPS_UPDATED { chips = account.Coins });
			Send(new SM_PURCHASE_RESULT { productId = p.productId, transactionId = "daily-" + account.Id + "-" + ++account.Purchases, result = PurchaseResult.SUCCESSFUL });
		}

		// A receipt from the store (GooglePlayPurchaseService): signedData is the purchase's original JSON. Each order is
		// granted once; a receipt sent again (restored purchases) only gets its result again.
		private void On(CM_GOOGLE_APP_PURCHASE p)
		{
			string productId = null, orderId = null;
			try
			{
				using (JsonDocument receipt = JsonDocument.Parse(p.signedData ?? string.Empty))
				{
					productId = receipt.RootElement.GetProperty("productId").GetString();
					orderId = receipt.RootElement.GetProperty("orderId").GetString();
				}
			}
			catch (Exception e) when (e is JsonException || e is System.Collections.Generic.KeyNotFoundException || e is InvalidOperationException)
			{
			}
			PurchaseConfigPacketData product = productId != null ? GameData.Product(productId) : null;
			if (product == null || product.marketType != MarketType.UNKNOWN || orderId == null)
			{
				Refuse(productId, "not a store receipt");
				return;
			}
			if (account.StoreOrders.Add(orderId))
			{
				Grant(product);
				Send(new SM_PREMIUM_CURRENCY_UPDATED { premiumCurrency = account.Shells });
				Send(new SM_CHIPS_UPDATED { chips = account.Coins });
			}
			Send(new SM_PURCHASE_RESULT { productId = productId, transactionId = orderId, result = PurchaseResult.SUCCESSFUL });
		}

		private void On(CM_WATCHED_VIDEO p)
		{
			SM_GAME_SETTINGS settings = GameData.Settings();
			DateTime today = GameServer.Now.Date;
			if (account.VideosDay != today)
			{
				account.VideosDay = today;
				account.VideosWatched = 0;
			}
			if (account.VideosWatched >= settings.watchingVideoDailyLimit)
			{
				server.Log(name, "    video reward refused: daily limit of " + settings.watchingVideoDailyLimit + " reached");
				return;
			}
			account.VideosWatched++;
			account.Shells += settings.shellsForWatchingVideo;
			Send(new SM_PREMIUM_CURRENCY_UPDATED { premiumCurrency = account.Shells });
		}

		// What a bought product gives, besides a bowl (put in its slot by the caller).
		private void Grant(PurchaseConfigPacketData product)
		{
			int amount = GameData.Amount(product);
			if (product.productType == ProductType.CHIPS)
			{
				account.Coins += amount;
			}
			else if (product.productType == ProductType.PREMIUM_CURRENCY)
			{
				account.Shells += amount;
			}
			else if (product.productType == ProductType.ITEM)
			{
				short itemId = (short)(product.productExtraVal / 10);
				Send(new SM_ITEM_INFO { itemId = itemId, amount = account.AddItem(itemId, amount) });
			}
		}

		// A purchase refused: nothing is taken or given; the balances go back to the client as they stand.
		private void Refuse(string productId, string reason)
		{
			server.Log(name, "    purchase of " + productId + " refused: " + reason);
			Send(new SM_PREMIUM_CURRENCY_UPDATED { premiumCurrency = account.Shells });
			Send(new SM_CHIPS_UPDATED { chips = account.Coins });
		}
	}
}
