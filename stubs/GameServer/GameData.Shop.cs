// Stand-in for the game's auth and master server: the shop's catalogue (SM_PURCHASES_CONFIGURATION), the daily sales
// (SM_DAILY_SALES) and the day they reset on. Bowls, coins and skins sell for shells (PREMIUM_CURRENCY_STORE), daily
// items for coins (DAILY_CHIPS_STORE), shells for real money (the store, MarketType.UNKNOWN).
using System;
using Calleza.Enums;
using Calleza.Packets;

namespace LocalServer
{
	public static partial class GameData
	{
		// The client counts the daily items down to 23:59:59 server time (ShopService); the sales change then.
		public static readonly TimeSpan DailySalesReset = new TimeSpan(23, 59, 59);

		public static PurchaseConfigPacketData[] Catalogue()
		{
			return new[]
			{
				Product("bowl_uncommon", ProductType.CHEST, 1, 2, 0, "Uncommon Bowl", 10, MarketType.PREMIUM_CURRENCY_STORE),
				Product("bowl_rare", ProductType.CHEST, 1, 3, 0, "Rare Bowl", 30, MarketType.PREMIUM_CURRENCY_STORE),
				Product("bowl_epic", ProductType.CHEST, 1, 4, 0, "Epic Bowl", 80, MarketType.PREMIUM_CURRENCY_STORE),
				Product("coins_100", ProductType.CHIPS, 100, 0, 0, "100 Coins", 5, MarketType.PREMIUM_CURRENCY_STORE),
				Product("coins_500", ProductType.CHIPS, 500, 0, 0, "Pile of Coins", 20, MarketType.PREMIUM_CURRENCY_STORE, 1, 1.2f),
				Product("coins_2000", ProductType.CHIPS, 2000, 0, 0, "Chest of Coins", 60, MarketType.PREMIUM_CURRENCY_STORE, 2, 1.5f),
				Product("shells_50", ProductType.PREMIUM_CURRENCY, 50, 0, 0, "50 Shells", 0.99f, MarketType.UNKNOWN),
				Product("shells_300", ProductType.PREMIUM_CURRENCY, 300, 0, 0, "Bag of Shells", 4.99f, MarketType.UNKNOWN, 1, 1.2f),
				Product("skin_0_1", ProductType.SKIN, 1, StarterFishId, 1, "Piranha Skin 1", 15, MarketType.PREMIUM_CURRENCY_STORE),
				Product("skin_0_2", ProductType.SKIN, 1, StarterFishId, 2, "Piranha Skin 2", 40, MarketType.PREMIUM_CURRENCY_STORE),
				// daily items: productExtraVal = item id * 10 + rarity (ShopService.CreateShopItem); parts of the starter fish
				Product("daily_parts_evo1", ProductType.ITEM, 3, (short)(PartId(1, Rarity.COMMON) * 10 + (int)Rarity.COMMON), 0, "Piranha parts", 100, MarketType.DAILY_CHIPS_STORE),
				Product("daily_parts_evo2", ProductType.ITEM, 2, (short)(PartId(2, Rarity.UNCOMMON) * 10 + (int)Rarity.UNCOMMON), 0, "Piranha parts", 300, MarketType.DAILY_CHIPS_STORE),
				Product("daily_parts_pack", ProductType.ITEM, 10, (short)(PartId(1, Rarity.COMMON) * 10 + (int)Rarity.COMMON), 0, "Piranha parts", 1000, MarketType.DAILY_CHIPS_STORE)
			};
		}

		public static PurchaseConfigPacketData Product(string productId)
		{
			return Array.Find(Catalogue(), p => p.productId == productId);
		}

		// What a product gives: its count times its bonus (AppProduct.Amount).
		public static int Amount(PurchaseConfigPacketData product)
		{
			return (int)Math.Floor(product.count * product.countMod);
		}

		// The day whose daily sales are on at the time given: a sales day starts at DailySalesReset.
		public static DateTime SalesDay(DateTime now)
		{
			return now.Add(TimeSpan.FromDays(1) - DailySalesReset).Date;
		}

		// Today's daily sales: every daily-store product of the catalogue.
		public static string[] DailySales()
		{
			return Array.ConvertAll(Array.FindAll(Catalogue(), p => p.marketType == MarketType.DAILY_CHIPS_STORE), p => p.productId);
		}

		static short PartId(int evolution, Rarity rarity)
		{
			return (short)((StarterFishId * 10 + evolution) * 10 + (int)rarity);
		}

		static PurchaseConfigPacketData Product(string id, ProductType type, int count, short extra, short extra2, string name, float price, MarketType market, sbyte image = 0, float countMod = 1f)
		{
			return new PurchaseConfigPacketData
			{
				productId = id, productType = type, count = count, productExtraVal = extra, productExtraVal2 = extra2, name = name, imageId = image,
				displayOrder = image, countMod = countMod, priceValue = price, marketType = market, bestSeller = countMod > 1.3f,
				currency = market == MarketType.UNKNOWN ? "USD" : market == MarketType.DAILY_CHIPS_STORE ? "COINS" : "SHELLS",
				priceToDisplay = market == MarketType.UNKNOWN ? "$" + price.ToString("F2", System.Globalization.CultureInfo.InvariantCulture) : price.ToString()
			};
		}
	}
}
