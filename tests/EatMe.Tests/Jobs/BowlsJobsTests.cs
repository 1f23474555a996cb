using System;
using System.Reflection;
using BranoVex.Util;
using Calleza.Enums;
using EatMe.DailyReward;
using EatMe.FishBowl;
using EatMe.Host;
using EatMe.Lobby;
using EatMe.OfflineReward;
using EatMe.Scripts.GameData;
using EatMe.Tutorial;
using LocalServer;
using ServerData = LocalServer.GameData;
using UnityEngine;
using Xunit;
using NetServer = BranoVex.Network.Server;

namespace EatMe.Tests.Jobs
{
	// Fish bowls, the daily reward, the offline reward: the lobby against the server stand-in, whose account
	// state each test sets and then sends by a new login (the server goes away and comes back, the game reconnects).
	[Collection("Game")]
	public class BowlsJobsTests
	{
		const short Common = ServerData.SlotBowl, Rare = 3, Epic = 4;
		readonly BootedGame game;

		public BowlsJobsTests(BootedGame game)
		{
			this.game = game;
			PlayerPrefs.SetInt(TutorialStateService.LOBBY_TUTORIAL_STATE_KEY, (int)LobbyTutorialState.COMPLETED);
			game.NewPlayer();
			CloseOtherPopups();
		}

		// Closes the popups shown but the one given (other tests' left open, the lobby's own such as new quests), as a
		// player taps them away.
		static void CloseOtherPopups(IPopupController keep = null)
		{
			foreach (var popup in EatMe.Popup.PopupManager.Instance.GetComponentsInChildren<IPopupController>(true))
				if (popup != keep && popup.isPopupShown) popup.Hide();
		}

		Account Account => game.Server.FindAccount(NetServer.INSTANCE.AuthServer.AccountId);

		static FishBowl.FishBowl Slot(int slotId) => FishBowlService.Instance.GetFishBowl(slotId);

		// Empties the slots, puts the bowls given in them, and sets the rest of the state the test names.
		void SetAccount(Action<Account> change, params short[] bowls)
		{
			Account account = Account;
			lock (account)
			{
				foreach (var slot in account.Slots) slot.state = FishBowlSlotState.EMPTY;
				foreach (short bowl in bowls) account.PutBowl(bowl);
				account.Shells = 20;
				account.LastDailyRewardClaim = DateTime.UtcNow;
				account.GamesPlayed = 0;
				account.OfflineRewardClaimed = true;
				change?.Invoke(account);
			}
		}

		void Relogin()
		{
			game.Reconnect();
			game.RunUntil(() => false, 1.5f); // the loading screen's fade, then the popups it lets show
		}

		// A new login, then the lobby with no popup over it.
		void ReloginToLobby()
		{
			Relogin();
			CloseOtherPopups();
		}

		void Tap(string name)
		{
			Assert.True(TouchScreen.Tap(name), "no " + name + " on\n" + game.Screen);
		}

		// The daily reward popup shows once the popups queued before it close.
		void ShowDailyReward()
		{
			var popup = PopupController<DailyRewardPopupController>.Instance;
			Assert.True(game.RunUntil(() => { CloseOtherPopups(popup); return popup.isVisible; }, 5f), game.Screen);
		}

		// Taps the reward popup on through each reward until it closes.
		void CloseRewards()
		{
			var rewards = PopupController<FishBowlRewardPopupController>.Instance;
			Assert.True(game.RunUntil(() => { TouchScreen.Tap("CloseButton"); return !rewards.isVisible; }, 30f), game.Screen);
		}

		// Start unlocking, see the time go down, open it when ready; open another now for shells; too few shells for a third.
		[Fact]
		public void ABowlUnlocksAndOpensAnotherOpensNowForShellsAndTooFewShellsShowTheNotEnoughPopup()
		{
			SetAccount(null, Common, Rare, Epic);
			ReloginToLobby();
			Assert.Equal(FishBowlSlotState.LOCKED, Slot(0).State);
			Assert.Contains("5mins", game.Screen);

			int maxUnlockSec = ServerData.MaxUnlockSec;
			try
			{
				ServerData.MaxUnlockSec = 2;
				UnlockOpenAndOpenNow();
			}
			finally
			{
				ServerData.MaxUnlockSec = maxUnlockSec;
			}
		}

		void UnlockOpenAndOpenNow()
		{
			Tap("Slot1/slotButton");
			Assert.True(PopupController<FishBowlPopupController>.Instance.isVisible);
			Tap("StartUnlockButton");
			Assert.True(game.RunUntil(() => Slot(0).State == FishBowlSlotState.UNLOCKING, 5f), game.Screen);
			int shown = Slot(0).TimeLeftUntilUnlockSec;
			Assert.InRange(shown, 1, 2);
			Assert.Contains(shown + "s", game.Screen);
			Assert.True(game.RunUntil(() => Slot(0).Unlocked, 5f));
			Assert.True(game.RunUntil(() => Account.Slot(0).stateChangeTimeLeftSec == 0, 60f)); // the server's clock is real time
			Tap("ClosePopup");
			long coins = Account.Coins;
			Tap("Slot1/slotButton");
			Assert.True(game.RunUntil(() => PopupController<FishBowlRewardPopupController>.Instance.isVisible, 5f), game.Screen);
			Assert.True(Account.Coins > coins);
			Assert.Equal(Account.Coins, GameDataContainer.PlayerData.coin);
			Assert.True(game.RunUntil(() => Slot(0).State == FishBowlSlotState.EMPTY, 2f)); // the slot's update follows the rewards
			int part = ServerData.PartItemId(FishBowlRewardType.COMMON_FISH_PART);
			Assert.True(Account.ItemCount(part) > 0);
			Assert.Equal(Account.ItemCount(part), Singleton<EatMe.GameData.PlayerGameDataService>.Instance.GetItemCount((short)part));
			CloseRewards();
			// the top bar counts the coins up once the popups have closed
			Assert.True(game.RunUntil(() => game.Screen.Contains("\"" + Account.Coins + "\""), 5f), game.Screen);

			// the rare bowl starts unlocking, so the epic one offers Open now: 45 shells, and there are 20
			ServerData.MaxUnlockSec = 60;
			Tap("Slot2/slotButton");
			Tap("StartUnlockButton");
			Assert.True(game.RunUntil(() => Slot(1).State == FishBowlSlotState.UNLOCKING, 5f), game.Screen);
			Tap("ClosePopup");
			Tap("Slot3/slotButton");
			Assert.Contains("45<sprite=1>", game.Screen);
			Tap("OpenNowButton");
			Assert.True(PopupController<NotEnoughCurrencyPopupController>.Instance.isVisible);
			Assert.Contains("Not enough shells", game.Screen);
			Tap("ButtonClose");
			Assert.Equal(FishBowlSlotState.LOCKED, Slot(2).State);

			// the rare bowl, a minute from ready, opens now for one shell
			Tap("Slot2/slotButton");
			Tap("OpenNowButton");
			Assert.True(game.RunUntil(() => PopupController<FishBowlRewardPopupController>.Instance.isVisible, 5f), game.Screen);
			Assert.Equal(19, Account.Shells);
			Assert.Equal(19, GameDataContainer.PlayerData.PremiumCurrency);
			Assert.True(game.RunUntil(() => Slot(1).State == FishBowlSlotState.EMPTY, 2f));
			CloseRewards();
		}

		// What the slots show after a login: empty, locked with the bowl's whole time, unlocking with the time left
		// (counting down), or ready; one unlock at a time.
		[Fact]
		public void EachSlotShowsTheStateAndTimeLeftTheServerSent()
		{
			SetAccount(account =>
			{
				account.StartUnlock(1);
				account.UnlockEnds[1] = DateTime.UtcNow.AddSeconds(30);
				account.Slots[2].state = FishBowlSlotState.UNLOCKING;
				account.UnlockEnds[2] = DateTime.UtcNow;
			}, Common, Rare, Epic);
			ReloginToLobby();

			Assert.Equal(FishBowlSlotState.LOCKED, Slot(0).State);
			Assert.Equal(5 * 60, Slot(0).TimeLeftUntilUnlockSec);
			Assert.Equal(FishBowlSlotState.UNLOCKING, Slot(1).State);
			Assert.False(Slot(1).Unlocked);
			Assert.InRange(Slot(1).TimeLeftUntilUnlockSec, 20, 30);
			Assert.True(Slot(2).Unlocked);
			Assert.Equal(FishBowlSlotState.EMPTY, Slot(3).State);
			Assert.True(FishBowlService.Instance.TooManyUnlocksInProgress());
			Assert.False(FishBowlService.Instance.HasFishBowlToUnlock());

			int left = Slot(1).TimeLeftUntilUnlockSec;
			game.RunUntil(() => false, 3f);
			Assert.InRange(Slot(1).TimeLeftUntilUnlockSec, left - 4, left - 2);
			Assert.Contains(Slot(1).TimeLeftUntilUnlockSec + "s", game.Screen);
			Assert.Contains("Open", game.Screen);
			Assert.Contains("Empty", game.Screen);
		}

		// Open now costs a quarter shell a minute, rounded up: of the whole unlock time while locked, of the time left
		// while unlocking; a balance equal to the cost is enough and is spent to nothing.
		[Fact]
		public void OpenNowCostsShellsForTheTimeLeftAndTheWholeBalanceIsEnough()
		{
			SetAccount(account =>
			{
				account.StartUnlock(0);
				account.UnlockEnds[0] = DateTime.UtcNow.AddMinutes(10);
				account.Shells = 45;
			}, Rare, Epic);
			ReloginToLobby();
			Assert.InRange(FishBowlService.Instance.GetCostToForceOpen(0), 2, 3);
			Assert.Equal(45, FishBowlService.Instance.GetCostToForceOpen(1));
			Assert.True(Singleton<EatMe.GameData.PlayerGameDataService>.Instance.EnoughPremiumCurrency(45));
			Assert.False(Singleton<EatMe.GameData.PlayerGameDataService>.Instance.EnoughPremiumCurrency(46));

			Tap("Slot2/slotButton");
			Tap("OpenNowButton");
			Assert.True(game.RunUntil(() => PopupController<FishBowlRewardPopupController>.Instance.isVisible, 5f), game.Screen);
			Assert.Equal(0, Account.Shells);
			Assert.Equal(0, GameDataContainer.PlayerData.PremiumCurrency);
			Assert.True(game.RunUntil(() => Slot(1).State == FishBowlSlotState.EMPTY, 2f));
			CloseRewards();
		}

		// The day's first lobby shows the daily reward; Claim closes it and its bowl arrives in a free slot; it is
		// not given twice that day.
		[Fact]
		public void TheDailyRewardShowsOnTheDaysFirstLobbyAndClaimPutsItsBowlInASlot()
		{
			SetAccount(account =>
			{
				account.LastDailyRewardClaim = DateTime.MinValue;
				account.DailyRewardsClaimed = 0;
			}, Common);
			// the lobby's popups last showed before today (the game keeps that day from its start)
			PlayerPrefs.DeleteKey("LAST_SHOWN_LOBBY_POPUPS");
			typeof(LobbyPopupQueueService).GetField("lastShownPopupsTime", BindingFlags.NonPublic | BindingFlags.Instance)
				.SetValue(LobbyPopupQueueService.Instance, DateTime.MinValue);
			Relogin();
			var popup = PopupController<DailyRewardPopupController>.Instance;
			ShowDailyReward();
			Assert.Contains("Day 1", game.Screen);

			Tap("ClaimButton");
			Assert.True(game.RunUntil(() => Slot(1).State == FishBowlSlotState.LOCKED, 5f), game.Screen);
			Assert.False(popup.isVisible);
			Assert.Equal(ServerData.DailyRewards()[0].templateId, Slot(1).Template.templateId);
			Assert.Equal(-1, Account.DailyRewardDay());

			Singleton<DailyRewardService>.Instance.ClaimDailyReward();
			game.RunUntil(() => false, 1f);
			Assert.Equal(FishBowlSlotState.EMPTY, Slot(2).State);
			Assert.Equal(1, Account.DailyRewardsClaimed);

			Relogin();
			Singleton<DailyRewardService>.Instance.TryQueueToPromptPopup();
			game.RunUntil(() => false, 1f);
			Assert.False(popup.isVisible);
		}

		// The daily reward's day: the next day offers the next day's bowl; with every slot full the claim gives nothing
		// and the day stays to claim.
		[Fact]
		public void TheNextDayOffersTheNextRewardAndAClaimWithEverySlotFullKeepsTheDay()
		{
			SetAccount(account =>
			{
				account.LastDailyRewardClaim = DateTime.UtcNow.AddDays(-1);
				account.DailyRewardsClaimed = 1;
			}, Common, Common, Common, Common, Common);
			Relogin();
			Singleton<DailyRewardService>.Instance.TryQueueToPromptPopup();
			var popup = PopupController<DailyRewardPopupController>.Instance;
			ShowDailyReward();
			Assert.Contains("Day 2", game.Screen);

			Tap("ClaimButton");
			Assert.True(game.RunUntil(() => !popup.isVisible, 5f), game.Screen);
			game.RunUntil(() => false, 1f);
			Assert.Equal(1, Account.DailyRewardsClaimed);
			Assert.Equal(1, Account.DailyRewardDay());
		}

		// After a match was played, the next login's lobby shows the offline reward; Claim puts its bowl in a slot,
		// and it is not offered again.
		[Fact]
		public void AfterAMatchTheNextLoginShowsTheOfflineRewardAndClaimPutsItsBowlInASlot()
		{
			SetAccount(account =>
			{
				account.GamesPlayed = 1;
				account.OfflineRewardClaimed = false;
			});
			Relogin();
			var popup = PopupController<OfflineRewardPopupController>.Instance;
			Assert.True(game.RunUntil(() => popup.isVisible, 5f), game.Screen);
			Assert.Contains("Welcome back! Here is a bowl for you.", game.Screen);

			Tap("claimBtn");
			Assert.False(popup.isVisible);
			Assert.True(game.RunUntil(() => Slot(0).State == FishBowlSlotState.LOCKED, 5f), game.Screen);
			Assert.Equal(ServerData.OfflineRewardBowl, Slot(0).Template.templateId);
			Assert.True(Account.OfflineRewardClaimed);

			Relogin();
			Assert.False(popup.isVisible);
		}

		// No offline reward before a first match.
		[Fact]
		public void NoOfflineRewardBeforeAMatchWasPlayed()
		{
			SetAccount(account => account.OfflineRewardClaimed = false);
			Relogin();
			Assert.Equal(0, GameDataContainer.PlayerData.PlayerStats.gamesPlayed);
			Assert.False(PopupController<OfflineRewardPopupController>.Instance.isVisible);
			Assert.False(Account.OfflineRewardClaimed);
		}
	}
}
