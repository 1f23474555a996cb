using System;
using System.Linq;
using BranoVex.Util;
using Calleza.Enums;
using Calleza.Packets;
using EatMe.FishCollection;
using ServerData = LocalServer.GameData;
using EatMe.Host;
using LocalServer;
using UnityEngine;
using Xunit;
using NetServer = BranoVex.Network.Server;

namespace EatMe.Tests.Jobs
{
	// The fish collection, its evolutions and skins, from the Battle page's fish button against the server
	// stand-in. Each test starts as a new player on the Battle page.
	[Collection("Game")]
	public class FishJobsTests
	{
		readonly BootedGame game;

		public FishJobsTests(BootedGame game)
		{
			this.game = game;
			game.NewPlayer();
			ToTheBattlePage();
		}

		Account Player => game.Server.FindAccount(NetServer.INSTANCE.AuthServer.AccountId);

		static FishCollectionService Fishes => FishCollectionService.Instance;

		// The lobby's Battle page, whatever panel of the collection a test left open.
		void ToTheBattlePage()
		{
			if (TouchScreen.Tap("backButton")) PlayerLoop.Run(60);
			if (TouchScreen.Tap("CloseBtn")) PlayerLoop.Run(10);
			EatMe.UI.Lobby_2_0.LobbyController.Instance.ChangePageFromOutside(PageType.BATTLE);
			PlayerLoop.Run(10);
		}

		// The new player's collection changed on the server as given, then logged in again.
		void ChangeCollection(Action<Account> change)
		{
			Account account = Player;
			lock (account) change(account);
			game.StopServer();
			Assert.True(game.RunUntil(() => PopupController<DisconnectPopupController>.Instance.isVisible, 5f));
			game.StartServer();
			Assert.True(game.RunUntil(() => game.InLobby && Fishes.GetCollectedFish(1).GetEvolutionInfo(0).fishState == account.Fishes[1].evolutions[0].fishState, 15f), game.Screen);
			ToTheBattlePage();
		}

		void Tap(string name, int n = 0)
		{
			Assert.True(TouchScreen.Tap(name, n), name + " is not shown:\n" + game.Screen);
			PlayerLoop.Run(30); // half a second: the scrollview's tween, the panel switch
		}

		// Opens the collection and the card of the fish named (a tap brings a card to the centre, a tap on the centre one opens it).
		void OpenFishSet(string fishName)
		{
			if (TouchScreen.Tap("fishParentButton")) PlayerLoop.Run(30);
			Tap(fishName);
			if (!TouchScreen.Describe().Contains("fishSetInfoView:")) Tap(fishName);
			Assert.True(game.RunUntil(() => TouchScreen.Describe().Contains("fishSetInfoView:"), 2f), game.Screen);
		}

		static SM_FISH_EVOLUTION_INFO Evolution(int fishId, int evolution) => Fishes.GetCollectedFish(fishId).GetEvolutionInfo(evolution);

		// The cards list the fish, owned and locked; choosing another owned fish and leaving the page sends it to the
		// server, and the Battle page shows that fish with its level; the next match plays it.
		[Fact]
		public void ChoosingAnOwnedFishAndLeavingShowsItOnTheBattlePageAndInTheMatch()
		{
			ChangeCollection(a => a.Fishes[ServerData.SharkFishId].evolutions[0].fishState = FishEvolutionState.UNLOCKED);
			Tap("fishParentButton");
			string cards = game.Screen;
			foreach (string fish in new[] { "Piranha", "Shark", "Puffer Fish", "Octopus", "Blue Whale", "Seahorse", "Turtle" })
				Assert.Contains("[fishSetButton] \"" + fish + "\"", cards);
			Assert.Contains("\"2 / 21\"", cards); // owned evolutions of all
			Assert.Contains("SELECTED", cards);

			Tap("Shark");
			Tap("selectBtn");
			Assert.True(game.RunUntil(() => Fishes.SelectedFishSet.FishId == ServerData.SharkFishId && Player.SelectedFish == ServerData.SharkFishId, 5f), game.Screen);
			var battlePage = UnityEngine.Object.FindObjectOfType<LobbyStartPlayPageView>();
			Assert.Equal((int)ServerData.SharkFishId, battlePage.fishIcon.FishId);
			Assert.Equal(Fishes.SelectedFishSet.Level.ToString(), battlePage.fishLevelText.text);

			// the next match plays that fish
			int seconds = ServerData.MatchSeconds;
			ServerData.MatchSeconds = 2;
			try
			{
				Assert.True(TouchScreen.Tap("playButton"), game.Screen);
				Assert.True(game.RunUntil(() => game.InMatch && EatMe.Character.CharacterManager.Instance.MyCharacterController != null, 10f), game.Screen);
				Assert.Equal(ServerData.SharkFishId, EatMe.Character.CharacterManager.Instance.MyCharacterController.FishId);
				game.FinishMatch();
			}
			finally { ServerData.MatchSeconds = seconds; }
		}

		// Hatch spends the parts and shows the timer (and schedules the local notification); Speed up spends the
		// shells the time left costs and the evolution is owned; an egg left to hatch is collected, with its popup; an
		// evolution whose parts are missing cannot be hatched.
		[Fact]
		public void HatchingThenSpeedingUpOrCollectingMakesTheEvolutionOwned()
		{
			OpenFishSet("Shark");
			Tap("fishButton", 2); // the second evolution
			Assert.Contains("Reef Shark", game.Screen);
			Tap("HatchBtn");
			Assert.True(game.RunUntil(() => TouchScreen.Describe().Contains("[SpeedUpBtn]"), 5f), game.Screen);
			Assert.Contains("\"9m 5", game.Screen);
			Assert.Contains("\"2<sprite=1>\"", game.Screen);
			Assert.Equal(0, Player.ItemCount(110));
			Assert.Contains("UNLOCK_EVO_1_1_NOTIFICATION", PlayerPrefs.GetString("LOCAL_NOTIFICATIONS"));

			Tap("SpeedUpBtn");
			Assert.True(game.RunUntil(() => EatMe.Scripts.GameData.GameDataContainer.PlayerData.PremiumCurrency == 18, 5f), game.Screen);
			Assert.Equal(18, Player.Shells);
			Assert.Equal(FishEvolutionState.UNLOCKED, Evolution(1, 1).fishState);
			Assert.Contains("UnlockedView:", game.Screen);
			Assert.DoesNotContain("[HatchBtn]", game.Screen);

			ServerData.EggHatchSec = 1;
			try
			{
				Tap("fishButton", 1); // the egg
				Tap("HatchBtn");
				Assert.True(game.RunUntil(() => Evolution(1, 0).fishFinishedBreedingTimeMs > 0, 5f), game.Screen); // the server's timer
				Tap("fishButton", 1); // the panel looks for a hatched egg from when it is shown
				Assert.True(game.RunUntil(() => TouchScreen.Describe().Contains("[CollectBtn]"), 60f), game.Screen);
				Tap("CollectBtn");
				Assert.True(game.RunUntil(() => Player.Fishes[1].evolutions[0].fishState == FishEvolutionState.UNLOCKED, 5f));
				Assert.True(game.RunUntil(() => !PlayerPrefs.GetString("LOCAL_NOTIFICATIONS").Contains("UNLOCK_EVO_1_0"), 5f)); // the claim's answer cancels it
				Assert.Contains("\"Shark Pup evolved!\"", game.Screen);
				Assert.True(Fishes.GetCollectedFish(1).OwnsFish);
				Tap("closeBtn");
			}
			finally
			{
				ServerData.EggHatchSec = 20;
			}

			Tap("CloseBtn");
			OpenFishSet("Puffer Fish");
			Assert.Contains("\"0 / 2\"", game.Screen);
			Assert.Contains("\"Hatch\"", game.Screen); // shown, but it does not take a tap
			Assert.DoesNotContain("[HatchBtn]", game.Screen);
			Assert.False(TouchScreen.Tap("HatchBtn"));
		}

		// An owned skin is equipped from the skin panel; the server keeps it and the lobby fish wears it.
		[Fact]
		public void EquippingAnOwnedSkinDressesTheLobbyFish()
		{
			ChangeCollection(a => a.Skins.Add(new SM_BOUGHT_SKIN { fishId = 0, skinId = 1 }));
			OpenFishSet("Piranha");
			Tap("GreenButton"); // Customize
			Assert.True(game.RunUntil(() => TouchScreen.Describe().Contains("fishSkinPanelView:"), 2f), game.Screen);
			Tap("button", 2); // the owned skin after the fish's own look
			Assert.Contains("\"Golden\"", game.Screen);
			Tap("equipBtn");
			Assert.True(game.RunUntil(() => Player.Fishes[0].skinId == 1 && Fishes.GetCollectedFish(0).ActiveSkinId == 1, 5f), game.Screen);
			var battleFish = UnityEngine.Object.FindObjectOfType<LobbyStartPlayPageView>().fishIcon.Fish.GetComponent<EatMe.Character.UICharacterController>();
			Assert.Equal("1", battleFish.SkeletonGraphics[0].Skeleton.Skin.Name);
			Assert.DoesNotContain("[equipBtn]", game.Screen);
		}
			// A skin not owned is bought with shells from the skin panel (the store's CM_PREMIUM_PURCHASE); the server
		// sends it bought, the game equips it and the lobby fish wears it; a buy-a-skin quest held moves on. With too few
		// shells the not-enough popup shows.
		[Fact]
		public void BuyingASkinSpendsShellsAndDressesTheFish()
		{
			SM_DAILY_TASK_INFO quest = ServerData.BuySkinQuest();
			lock (Player) Player.Tasks.Add(quest);
			OpenFishSet("Piranha");
			Tap("GreenButton"); // Customize
			Assert.True(game.RunUntil(() => TouchScreen.Describe().Contains("fishSkinPanelView:"), 2f), game.Screen);
			Tap("button", 2); // skin 1, sold for 15 shells
			Assert.Contains("\"15<sprite=1>\"", game.Screen);
			Tap("buyBtn");
			Assert.True(game.RunUntil(() => Fishes.GetCollectedFish(0).ActiveSkinId == 1 && Player.Fishes[0].skinId == 1, 5f), game.Screen);
			Assert.Equal(5, Player.Shells);
			Assert.True(game.RunUntil(() => EatMe.Scripts.GameData.GameDataContainer.PlayerData.PremiumCurrency == 5, 2f));
			Assert.True(Fishes.GetCollectedFish(0).IsOwnedSkin(1));
			Assert.True(game.RunUntil(() => EatMe.Mission.MissionService.Instance.GetTutorialQuest(TutorialQuestType.BUY_SKIN)?.Completed == true, 2f));
			Assert.Equal(1, quest.progress);
			var battleFish = UnityEngine.Object.FindObjectOfType<LobbyStartPlayPageView>().fishIcon.Fish.GetComponent<EatMe.Character.UICharacterController>();
			Assert.Equal("1", battleFish.SkeletonGraphics[0].Skeleton.Skin.Name);

			Tap("button", 3); // skin 2, 40 shells
			Tap("buyBtn");
			Assert.True(PopupController<GenericPopupController>.Instance.isVisible, game.Screen);
			Assert.Contains("Not enough", game.Screen);
			Assert.False(Fishes.GetCollectedFish(0).IsOwnedSkin(2));
			PopupController<GenericPopupController>.Instance.Hide();
		}

		// The card shows the first evolution's state from the collection data: locked (grey fish, locked title), hatching
		// (the egg and its clock), ready (the egg and Collect), owned (the fish, Select when it is the centre card); beside
		// the fish, the bar of parts collected until it is owned.
		[Theory]
		[InlineData(FishEvolutionState.LOCKED, 0, "locked")]
		[InlineData(FishEvolutionState.BREEDING, 90, "hatching")]
		[InlineData(FishEvolutionState.BREEDING, -1, "ready")]
		[InlineData(FishEvolutionState.UNLOCKED, 0, "owned")]
		public void TheCardShowsItsFishLockedHatchingReadyOrOwned(FishEvolutionState state, int secondsLeft, string shown)
		{
			var fishSet = new FishSet(2, Rarity.UNCOMMON);
			fishSet.GetEvolutionInfo(0).fishState = state;
			fishSet.GetEvolutionInfo(0).fishFinishedBreedingTimeMs = secondsLeft == 0 ? 0 : BranoVex.Util.DateUtil.CurrentEpocTimeMillis() + secondsLeft * 1000L;
			var card = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Views/FishSetView")).GetComponent<FishSetView>();
			try
			{
				card.UpdateFishSetController(fishSet);
				card.UpdateSelectButtonVisible(true);
				Assert.Equal(shown == "owned", card.UnlockedTitleView.activeSelf);
				Assert.Equal(shown != "owned", card.LockedTitleView.activeSelf);
				Assert.Equal(shown == "locked" || shown == "owned", card.fishIconView.activeSelf);
				Assert.Equal(shown == "hatching" || shown == "ready", card.hatchEggView.activeSelf);
				Assert.Equal(shown == "hatching", card.hatchClockView.gameObject.activeInHierarchy);
				Assert.Equal(shown == "ready", card.collectBtn.gameObject.activeInHierarchy);
				Assert.Equal(shown == "owned", card.selectBtn.gameObject.activeSelf);
				if (card.fishIconView.activeSelf) Assert.Equal(shown == "locked", card.collectProgressBar.activeSelf);
				if (shown == "hatching") Assert.StartsWith("1m ", card.hatchClockView.clockText.text);
			}
			finally
			{
				UnityEngine.Object.Destroy(card.gameObject);
			}
		}

		// Speeding up costs a quarter shell a minute left, whole shells rounded down; the button takes a tap only while the
		// shells cover it.
		[Theory]
		[InlineData(0, 0)]
		[InlineData(3 * 60 + 59, 0)]
		[InlineData(4 * 60, 1)]
		[InlineData(10 * 60, 2)]
		[InlineData(4 * 60 * 60, 60)]
		public void SpeedingUpCostsAQuarterShellPerMinuteLeft(int secondsLeft, int shells)
		{
			Assert.Equal(shells, Fishes.GetCostToSpeedupBreeding(secondsLeft * 1000L));

			var info = UnityEngine.Object.FindObjectOfType<FishCollectionView>().fishSetInfoView;
			var evolution = new FishSet(3, Rarity.UNCOMMON).GetEvolutionInfo(1);
			evolution.fishState = FishEvolutionState.BREEDING;
			evolution.fishFinishedBreedingTimeMs = BranoVex.Util.DateUtil.CurrentEpocTimeMillis() + secondsLeft * 1000L + 500;
			info.LockedView.UpdateView(evolution);
			Assert.Equal(shells + "<sprite=1>", info.LockedView.SpeedUpBtnCostText.text);
			Assert.Equal(shells <= EatMe.Scripts.GameData.GameDataContainer.PlayerData.PremiumCurrency, info.LockedView.SpeedUpBtn.interactable);
		}

		// The panel shows a hatch, a collect or a speed-up at once; when the server refuses it (parts missing, not ready,
		// too few shells) the evolution goes back to the state the code reverts it to.
		[Fact]
		public void ARefusedHatchCollectOrSpeedUpRevertsTheEvolution()
		{
			Fishes.StartBreeding(2, 0); // the PufferFish's egg: no parts
			Assert.Equal(FishEvolutionState.BREEDING, Evolution(2, 0).fishState);
			Assert.True(game.RunUntil(() => Evolution(2, 0).fishState == FishEvolutionState.LOCKED, 5f));

			Fishes.ClaimEvolution(0, 1); // the Piranha's second evolution: not hatched
			Assert.Equal(FishEvolutionState.UNLOCKED, Evolution(0, 1).fishState);
			Assert.True(game.RunUntil(() => Evolution(0, 1).fishState == FishEvolutionState.BREEDING, 5f));
			Assert.Equal(FishEvolutionState.LOCKED, Player.Fishes[0].evolutions[1].fishState);

			Fishes.StartBreeding(1, 1);
			Assert.True(game.RunUntil(() => Evolution(1, 1).fishFinishedBreedingTimeMs > 0, 5f));
			lock (Player) Player.Shells = 1; // spent elsewhere: the speed-up's 2 shells are not there
			Fishes.SpeedupBreeding(1, 1, Evolution(1, 1).TimeRemainingMs);
			Assert.Equal(FishEvolutionState.UNLOCKED, Evolution(1, 1).fishState);
			Assert.True(game.RunUntil(() => Evolution(1, 1).fishState == FishEvolutionState.BREEDING, 5f));
			Assert.Equal(1, Player.Shells);
		}

		// A skin from the store: for a fish not owned, or a skin owned already, a toast says so and nothing is bought;
		// otherwise the buy popup shows the fish, the skin and its price.
		[Fact]
		public void BuyingASkinOfAFishNotOwnedOrASkinOwnedShowsAToast()
		{
			ChangeCollection(a => a.Skins.Add(new SM_BOUGHT_SKIN { fishId = 0, skinId = 1 }));
			var popup = PopupController<BuySkinPopupController>.Instance;
			ShopItem Skin(int fishId, int skinId) => new ShopItem { ItemId = fishId * 4 + skinId, itemType = ProductType.SKIN, ItemName = "Skin " + fishId + "_" + skinId, ItemPrice = 10, PriceCurrency = CurrencyType.SHELLS };

			popup.ShowBuySkinPopup(Skin(2, 1), true);
			PlayerLoop.Run(5);
			Assert.Contains("You don't own Puffer Fish yet.", game.Screen);
			Assert.False(popup.isPopupShown);

			popup.ShowBuySkinPopup(Skin(0, 1), true); // bought before
			PlayerLoop.Run(5);
			Assert.Contains("You already own Skin 0_1.", game.Screen);
			Assert.False(popup.isPopupShown);

			popup.ShowBuySkinPopup(Skin(0, 2), true);
			PlayerLoop.Run(5);
			Assert.True(popup.isPopupShown);
			Assert.Contains("\"Skin 0_2\"", game.Screen);
			Assert.Contains("\"10<sprite=1>\"", game.Screen);
			popup.Hide();
		}
	}
}
