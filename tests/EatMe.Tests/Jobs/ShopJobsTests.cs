using System;
using System.Collections.Concurrent;
using System.Linq;
using BranoVex.InAppPurchase;
using BranoVex.Util;
using Calleza.Enums;
using EatMe.Config;
using EatMe.Host;
using EatMe.Popup;
using EatMe.Scripts.Util;
using LocalServer;
using UnityEngine;
using Xunit;
using NetServer = BranoVex.Network.Server;
using Object = UnityEngine.Object;
using ServerData = LocalServer.GameData;

namespace EatMe.Tests.Jobs
{
	// The shop and free currency, from the lobby, against the server stand-in.
	[Collection("Game")]
	public class ShopJobsTests : IDisposable
	{
		readonly BootedGame game;
		readonly ConcurrentQueue<string> serverLog = new ConcurrentQueue<string>();
		readonly Account account;

		public ShopJobsTests(BootedGame game)
		{
			this.game = game;
			game.Server.Output = serverLog.Enqueue;
			game.NewPlayer();
			Assert.True(game.RunUntil(() => game.InLobby), game.Screen);
			account = game.Server.FindAccount(NetServer.INSTANCE.AuthServer.AccountId);
			// The Shop page opens from the first match on (PlayerPrefs BATTLE_COUNT_TO_UNLOCK_SHOP), as the bottom bar reads it.
			var config = MonoSingleton<ConfigService>.Instance;
			config.SetPlayerPref(ConfigNames.BATTLE_COUNT_TO_UNLOCK_SHOP, 0);
			var bar = Object.FindObjectOfType<ControllerLobbyBottomBar>();
			bar.buttonShop.SetUnlockRequire(config.GetConfigInt(ConfigNames.BATTLE_COUNT_TO_UNLOCK_SHOP));
			bar.UpdateBlockImages();
		}

		// Back to the Battle page with no popup, for the other tests.
		public void Dispose()
		{
			Prime31.IAP.SetPaid(false);
			foreach (string close in new[] { "ButtonClose", "CloseButton", "ClosePopup", "backgroundTap" })
				TouchScreen.Tap(close);
			TouchScreen.Tap("Battle");
			game.RunUntil(() => false, 0.5f);
			game.Server.Output = line => { };
		}

		int Requests(string packet) => serverLog.Count(line => (line + " ").Contains("] in  " + packet + " "));

		string Shells => Object.FindObjectOfType<LobbyTopBarView>().diamondText.text;
		string Coins => Object.FindObjectOfType<LobbyTopBarView>().coinText.text;

		void Tap(string name, Func<bool> then, string what)
		{
			Assert.True(TouchScreen.Tap(name), "no " + name + " on\n" + game.Screen);
			Assert.True(game.RunUntil(then, 5f), "no " + what + " after tapping " + name + " on\n" + game.Screen);
		}

		void Tap(string name, string thenShown) => Tap(name, () => game.Screen.Contains(thenShown), thenShown);

		void OpenShop()
		{
			Tap("Shop", "[LobbyShopItemView(Clone)] \"Uncommon Bowl\"");
		}

		// Sets the account's balance; a refused purchase brings it to the client.
		void Balance(long coins, int shells)
		{
			account.Coins = coins;
			account.Shells = shells;
			int sent = Requests("CM_PREMIUM_PURCHASE");
			NetServer.INSTANCE.SendPacket(new Calleza.Packets.CM_PREMIUM_PURCHASE { productId = "none" });
			Assert.True(game.RunUntil(() => Requests("CM_PREMIUM_PURCHASE") > sent, 5f)); // not counted with the test's own requests
			Shown(coins, shells);
		}

		// The daily item's view shows it bought: the price says so and the button is off.
		static bool Bought(string productId)
		{
			var view = Object.FindObjectsOfType<LobbyShopItemView>().Single(v => v.Item != null && v.Item.ProductId == productId && v.gameObject.activeInHierarchy && v.Item is DailyShopItem);
			return view.priceText.text == "Bought" && !view.button.interactable;
		}

		void Shown(long coins, int shells)
		{
			Assert.True(game.RunUntil(() => Coins == coins.ToString() && Shells == shells.ToString(), 5f), "coins " + Coins + ", shells " + Shells + ", wanted " + coins + ", " + shells + " on\n" + game.Screen);
			Assert.Equal((coins, shells), (account.Coins, account.Shells));
		}

		// The Shop lists the server's catalogue; a bowl and a coin pack bought with shells arrive and the shells go down.
		[Fact]
		public void TheShopListsTheCatalogueAndABowlAndCoinsBoughtWithShellsArrive()
		{
			long coins = 500;
			Balance(coins, 40);
			OpenShop();
			string screen = game.Screen;
			var shown = Object.FindObjectsOfType<LobbyShopItemView>().Where(v => v.gameObject.activeInHierarchy && v.Item != null).Select(v => v.Item.ProductId).ToList();
			foreach (var product in ServerData.Catalogue().Where(p => p.productType != ProductType.SKIN)) // skins show on the fish's page
			{
				Assert.Contains(product.productId, shown);
				if (product.marketType != MarketType.DAILY_CHIPS_STORE) Assert.Contains("\"" + product.name + "\"", screen);
			}
			Assert.Contains("\"Bag of Shells\" \"$4.99\" \"360\"", screen);

			Tap("Uncommon Bowl", () => PopupController<BuyShopItemPopupController>.Instance.isPopupShown, "the bowl popup");
			Assert.Contains("BuyShopItemPopupController:\n    \"Uncommon Bowl\"", game.Screen);
			Tap("OpenNowButton", () => account.Slots.Any(s => s.state == FishBowlSlotState.LOCKED && s.item.templateId == 2), "the bowl in a slot");
			Shown(coins, 30);

			Tap("Pile of Coins", () => PopupController<BuyCurrencyPopupController>.Instance.isPopupShown, "the coins popup");
			Tap("BuyButton", () => account.Coins == coins + 600, "the coins");
			Shown(coins + 600, 10);
		}

		// A bowl or a coin pack costing more shells than the player has: the not-enough popup, and nothing is sent.
		[Fact]
		public void BuyingWithTooFewShellsShowsTheNotEnoughPopupAndSendsNothing()
		{
			Balance(500, 15);
			OpenShop();
			int sent = Requests("CM_PREMIUM_PURCHASE");

			Tap("Epic Bowl", () => PopupController<BuyShopItemPopupController>.Instance.isPopupShown, "the bowl popup");
			Tap("OpenNowButton", () => PopupController<NotEnoughCurrencyPopupController>.Instance.isPopupShown, "the not-enough popup");
			Assert.Contains("\"Not enough shells\"", game.Screen);
			Tap("ButtonClose", () => !PopupController<NotEnoughCurrencyPopupController>.Instance.isPopupShown, "the popup closed");

			Tap("Chest of Coins", () => PopupController<BuyCurrencyPopupController>.Instance.isPopupShown, "the coins popup");
			Tap("BuyButton", () => PopupController<NotEnoughCurrencyPopupController>.Instance.isPopupShown, "the not-enough popup");
			Tap("ButtonClose", () => !PopupController<NotEnoughCurrencyPopupController>.Instance.isPopupShown, "the popup closed");
			game.RunUntil(() => false, 0.5f);
			Assert.Equal(sent, Requests("CM_PREMIUM_PURCHASE"));
		}

		// A daily item is bought at once for coins and then shows as bought; it stays bought after logging in again,
		// and the server refuses it a second time.
		[Fact]
		public void ADailyItemBoughtShowsAsBoughtForTheRestOfTheDay()
		{
			Balance(1000, 20);
			OpenShop();
			Assert.DoesNotContain("Bought", game.Screen);

			Tap("300<sprite=0>", () => Bought("daily_parts_evo2"), "the item bought");
			Assert.Contains("\"Bought\"", game.Screen);
			Assert.DoesNotContain("[LobbyShopItemView(Clone)] \"Piranha King part\"", game.Screen); // no longer a button
			Tap("backgroundTap", () => !game.Screen.Contains("New deals every day!"), "the daily deals tip gone"); // shown once
			Shown(700, 20);
			Assert.Equal(2, account.ItemCount(21));
			Assert.Equal(2, EatMe.GameData.PlayerGameDataService.Instance.GetItemCount(21));
			Assert.Contains("\"Red Piranha part\" \"100<sprite=0>\"", game.Screen);

			int logins = serverLog.Count(line => line.Contains("out SM_GAME_STATE gameState=LOBBY"));
			MonoSingleton<BranoVex.Auth.LoginService>.Instance.Login(); // logging in again, as the start and Retry do
			Assert.True(game.RunUntil(() => serverLog.Count(line => line.Contains("out SM_GAME_STATE gameState=LOBBY")) > logins && game.InLobby, 20f), game.Screen);
			game.RunUntil(() => false, 0.5f);
			Assert.True(Bought("daily_parts_evo2"));
			Assert.False(Bought("daily_parts_evo1"));

			NetServer.INSTANCE.SendPacket(new Calleza.Packets.CM_DAILY_PURCHASE { productId = "daily_parts_evo2" });
			Assert.True(game.RunUntil(() => serverLog.Any(l => l.Contains("daily_parts_evo2 refused")), 5f));
			Assert.Equal(700, account.Coins);
			Assert.Equal(2, account.ItemCount(21));
		}

		// The daily items count down to 23:59:59 server time, when the day's sales change.
		[Fact]
		public void TheDailyItemsCountDownTo235959ServerTime()
		{
			OpenShop();
			DateTime now = NetServer.INSTANCE.ServerTime;
			double left = (now.Date.AddHours(23).AddMinutes(59).AddSeconds(59) - now).TotalSeconds;
			var view = Object.FindObjectOfType<LobbyShopView>();
			if (left < 90)
			{
				return; // too close to the change for a countdown to read
			}
			Assert.True(game.RunUntil(() => view.ShopListDailyItemTitle.text.StartsWith("Daily deals"), 3f), view.ShopListDailyItemTitle.text);
			string title = view.ShopListDailyItemTitle.text;
			int hours = (int)(left / 3600), minutes = (int)(left / 60 % 60);
			string[] expected = { hours + "h " + minutes + "mins", hours + "h " + (minutes - 1) + "mins", hours + "h", minutes + "mins", (minutes - 1) + "mins" };
			Assert.Contains(expected, e => title.Contains("(" + e));
		}

		// ServiceIAP.PurchaseConsumableProduct: a daily-store product goes as CM_DAILY_PURCHASE, a shell-store product (or
		// one not in the catalogue) as CM_PREMIUM_PURCHASE, and a store product to the billing service, which sends nothing.
		[Fact]
		public void EachMarketTypeSendsItsOwnRequest()
		{
			Balance(0, 0);
			var iap = MonoSingleton<ServiceIAP>.Instance;
			Assert.True(game.RunUntil(() => iap.Products.Count > 0, 5f));
			(string product, string packet)[] cases =
			{
				("daily_parts_evo1", "CM_DAILY_PURCHASE"), ("coins_100", "CM_PREMIUM_PURCHASE"), ("no_such_product", "CM_PREMIUM_PURCHASE"), ("shells_50", null)
			};
			foreach (var (product, packet) in cases)
			{
				int daily = Requests("CM_DAILY_PURCHASE"), premium = Requests("CM_PREMIUM_PURCHASE"), store = Requests("CM_GOOGLE_APP_PURCHASE");
				iap.PurchaseConsumableProduct(product);
				game.RunUntil(() => serverLog.Any(l => l.Contains(product + " refused")), 2f);
				Assert.Equal((daily + (packet == "CM_DAILY_PURCHASE" ? 1 : 0), premium + (packet == "CM_PREMIUM_PURCHASE" ? 1 : 0), store),
					(Requests("CM_DAILY_PURCHASE"), Requests("CM_PREMIUM_PURCHASE"), Requests("CM_GOOGLE_APP_PURCHASE")));
			}
			Assert.Equal((0L, 0), (account.Coins, account.Shells));
		}

		// A real-money item: the billing stand-in answers unpaid, the purchase ends as a failed one and nothing is
		// granted. Set paid by the test, the receipt goes on to CM_GOOGLE_APP_PURCHASE and the shells arrive; Restore
		// purchases in Settings sends the managed product's receipt again, which is not granted twice.
		[Fact]
		public void ARealMoneyPurchaseFailsUnpaidAndIsGrantedOnceWhenPaid()
		{
			Balance(500, 20);
			OpenShop();
			Tap("$0.99", () => PopupController<BuyCurrencyPopupController>.Instance.isPopupShown, "the shells popup");
			Tap("BuyButton", () => !PopupController<BuyCurrencyPopupController>.Instance.isPopupShown, "the popup closed");
			game.RunUntil(() => false, 0.5f);
			Assert.Equal(0, Requests("CM_GOOGLE_APP_PURCHASE"));
			Shown(account.Coins, 20);

			try
			{
				Prime31.IAP.SetPaid(true);
				// this time from the shell purchase popup that game-over and the skins open, over the Battle page
				Tap("Battle", () => !game.Screen.Contains("ShopPage:"), "the Battle page");
				PopupController<ShellPurchasePopupController>.Instance.ShowShellPurchase();
				Assert.True(game.RunUntil(() => game.Screen.Contains("ShellPurchasePopupController:"), 2f), game.Screen);
				Tap("$0.99", () => PopupController<BuyCurrencyPopupController>.Instance.isPopupShown, "the shells popup");
				Assert.True(PopupController<ShellPurchasePopupController>.Instance.isPopupShown);
				PopupController<ShellPurchasePopupController>.Instance.Hide();
				Tap("BuyButton", () => account.Shells == 70, "the shells granted");
				Shown(account.Coins, 70);
				Assert.Empty(Prime31.IAP.androidPurchasedItems); // consumed

				MonoSingleton<ServiceIAP>.Instance.PurchaseManagedProduct("shells_300");
				Assert.True(game.RunUntil(() => account.Shells == 430, 5f));
				int receipts = Requests("CM_GOOGLE_APP_PURCHASE");
				Tap("setting", () => PopupController<ControllerPopupSettings>.Instance.isVisible, "the settings");
				Assert.True(TouchScreen.Tap("RestoreButton"), game.Screen);
				Assert.True(game.RunUntil(() => Requests("CM_GOOGLE_APP_PURCHASE") == receipts + 1, 5f));
				game.RunUntil(() => false, 0.5f);
				Tap("CloseButton", () => !PopupController<ControllerPopupSettings>.Instance.isVisible, "the settings closed");
				Shown(account.Coins, 430);
			}
			finally
			{
				Prime31.IAP.SetPaid(false);
				Prime31.IAP.androidPurchasedItems.Clear();
				TouchScreen.Tap("CloseButton");
			}
		}

		// The Battle page's free-shell button: the video plays to the end and the server grants its shells.
		[Fact]
		public void TheFreeShellVideoGivesShells()
		{
			account.VideosWatched = 0;
			int shells = account.Shells;
			Tap("Battle", () => Object.FindObjectOfType<LobbyPagesController>().CurrentActivePage == PageType.BATTLE, "the Battle page");
			Tap("freeButton", () => PopupController<GetFreeShellPopupController>.Instance.isPopupShown, "the free shell popup");
			Tap("VideoButton", () => account.Shells == shells + 2, "the video reward");
			Shown(account.Coins, shells + 2);
			Assert.False(PopupController<GetFreeShellPopupController>.Instance.isPopupShown);
		}

		// The shop's video button pays the same reward up to the daily limit; past it the shells stay; the Tapjoy
		// button opens the offer wall, which closes with nothing earned.
		[Fact]
		public void VideoRewardsStopAtTheDailyLimitAndTheOfferWallEarnsNothing()
		{
			account.VideosWatched = 0;
			int limit = ServerData.Settings().watchingVideoDailyLimit, shells = account.Shells;
			OpenShop();
			for (int i = 1; i <= limit; i++)
			{
				int watched = i;
				Tap("GetFreeCoinByVideoBtn", () => account.VideosWatched == watched, "video " + watched);
			}
			Shown(account.Coins, shells + 2 * limit);
			Tap("GetFreeCoinByVideoBtn", () => Requests("CM_WATCHED_VIDEO") == limit + 1, "the last video sent");
			game.RunUntil(() => false, 0.5f);
			Shown(account.Coins, shells + 2 * limit);

			Func<int> requests = () => serverLog.Count(l => l.Contains("] in  ") && !l.Contains("] in  CM_PING"));
			int sent = requests();
			var console = Console.Out;
			var log = new System.IO.StringWriter();
			Console.SetOut(log);
			try
			{
				Tap("GetFreeCoinByTapjoyBtn", () => log.ToString().Contains("OfferWallRequest closed, nothing earned"), "the offer wall closed");
			}
			finally
			{
				Console.SetOut(console);
			}
			Assert.Contains("OfferWallRequest opened", log.ToString());
			game.RunUntil(() => false, 0.5f);
			Assert.Equal(sent, requests());
			Shown(account.Coins, shells + 2 * limit);
		}
	}
}
