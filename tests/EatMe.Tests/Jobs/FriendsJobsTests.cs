using System.Collections.Generic;
using System.Linq;
using BranoVex.Util;
using EatMe.FriendList;
using EatMe.Host;
using EatMe.Profile;
using LocalServer;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;
using NetServer = BranoVex.Network.Server;
using Players = LocalServer.GameData;

namespace EatMe.Tests.Jobs
{
	// The jobs build on each other as a new player's day does (a request accepted, a player found, items asked and
	// given), so they run in the order of their names.
	public class ByName : ITestCaseOrderer
	{
		public IEnumerable<TTestCase> OrderTestCases<TTestCase>(IEnumerable<TTestCase> testCases) where TTestCase : ITestCase
		{
			return testCases.OrderBy(t => t.TestMethod.Method.Name);
		}
	}

	[Collection("Game")]
	[TestCaseOrderer("EatMe.Tests.Jobs.ByName", "Friends.Tests")]
	public class FriendsJobsTests : System.IDisposable
	{
		static readonly List<string> serverLog = new List<string>();
		static bool newPlayer;
		readonly BootedGame game;

		// The class's first test starts as a new player; the others go on with what it did.
		public FriendsJobsTests(BootedGame game)
		{
			this.game = game;
			if (!newPlayer)
			{
				game.NewPlayer();
				newPlayer = true;
			}
			game.StartServer();
			game.Server.Output = line => { lock (serverLog) serverLog.Add(line); };
			Assert.True(game.RunUntil(() => game.InLobby), game.Screen);
		}

		// Each test leaves the lobby on its Battle page, as the other classes sharing the game expect it.
		public void Dispose()
		{
			if (TouchScreen.Tap("Battle")) game.RunUntil(() => game.Screen.Contains("[playButton]"), 3f);
		}

		static bool Logged(string text)
		{
			lock (serverLog) return serverLog.Any(line => line.Contains(text));
		}

		Account Me => game.Server.FindAccount(NetServer.INSTANCE.AuthServer.AccountId);

		void Tap(string name)
		{
			Assert.True(TouchScreen.Tap(name), "no " + name + " on\n" + game.Screen);
		}

		void TapUntil(string name, System.Func<bool> shown)
		{
			Tap(name);
			Assert.True(game.RunUntil(shown, 10f), game.Screen);
		}

		static FriendDataView Row(string friend) => Object.FindObjectsOfType<FriendDataView>().FirstOrDefault(v => v.isActiveAndEnabled && v.name.text == friend);

		void OpenFriendsPage()
		{
			Tap("Battle");
			TapUntil("Friends", () => game.Screen.Contains("FriendsPage") || PopupController<FriendRequestPopupController>.Instance.isVisible);
		}

		// Before any friend the page shows its benefits; the Facebook invite goes to the friends who don't play (of
		// the stand-in's two, Ann), and the server pays the invite reward for each.
		[Fact]
		public void S1_J28_AFacebookInviteFromThePageEarnsItsReward()
		{
			long coins = Me.Coins;
			OpenFriendsPage();
			TapUntil("CloseButton", () => !PopupController<FriendRequestPopupController>.Instance.isVisible);
			Assert.Contains("friendBenefitPanel", game.Screen);
			TapUntil("InviteUiButton", () => game.Screen.Contains((coins + 20).ToString()));
			Assert.Equal(coins + 20, Me.Coins);
		}

		// Leo's request waits when the page opens; accepted, he shows in the list, offline.
		[Fact]
		public void S2_J26_APendingRequestAcceptedPutsTheFriendInTheList()
		{
			OpenFriendsPage();
			Assert.True(PopupController<FriendRequestPopupController>.Instance.isVisible, game.Screen);
			Assert.Contains("[ProfileRequestButton] \"Leo\"", game.Screen);

			TapUntil("AcceptButton", () => Row("Leo") != null);
			Assert.False(PopupController<FriendRequestPopupController>.Instance.isVisible);
			Assert.Contains(Players.LeoId, Me.Friends);
			Assert.Equal("Offline", Row("Leo").status.text);
			Assert.True(Row("Leo").notifyButton.isActiveAndEnabled);

			// a second request shows in the answered request's row, with its buttons
			lock (Me) Me.FriendRequests.Add(Players.ZoeId);
			Me.Session.Send(new Calleza.Packets.SM_FRIEND_INVITATION { inviterData = game.Server.FindAccount(Players.ZoeId).FriendBase() });
			Assert.True(game.RunUntil(() => Singleton<FriendService>.Instance.FriendRequests.Length == 1, 5f));
			TapUntil("Battle", () => game.Screen.Contains("[playButton]"));
			TapUntil("Friends", () => PopupController<FriendRequestPopupController>.Instance.isVisible);
			Assert.Contains("[ProfileRequestButton] \"Zoe\"", game.Screen);
			TapUntil("RejectButton", () => !Me.FriendRequests.Contains(Players.ZoeId));
			Assert.DoesNotContain(Players.ZoeId, Me.Friends);
		}

		void Search(string id, System.Func<bool> answered)
		{
			TapUntil("searchButton", () => PopupController<SearchByIdPopupController>.Instance.isVisible);
			Assert.True(TouchScreen.Type("IdInput", id), game.Screen);
			TapUntil("SearchButton", answered);
		}

		// An unknown id gives the not-found message; Mia's id her profile; invited, she takes the request.
		[Fact]
		public void S3_J26_ASearchedPlayerTakesTheFriendRequest()
		{
			OpenFriendsPage();
			Search("999999", () => game.Screen.Contains("Player not found"));
			Assert.Contains("Check the ID and try again", game.Screen);
			TapUntil("CloseButton", () => !PopupController<SearchByIdPopupController>.Instance.isVisible);

			Search(Players.MiaId.ToString(), () => game.Screen.Contains("Invite Mia?"));
			TapUntil("InviteButton", () => Row("Mia") != null);
			Assert.False(PopupController<SearchByIdPopupController>.Instance.isVisible);
			Assert.Contains(Players.MiaId, Me.Friends);
			Assert.Equal("Online", Row("Mia").status.text);
			Assert.Equal("1", Object.FindObjectOfType<EatMe.UI.Lobby_2_0.LobbyBottomBarNotificationView>().FriendCountText.text); // online friends
		}

		// A match of two seconds, its results (what they show), and back to the lobby.
		string PlayTheMatch(System.Action start)
		{
			Players.MatchSeconds = 2;
			string results = null;
			try
			{
				start();
				Assert.True(game.RunUntil(() => game.ResultsShown && (results = game.Screen).Contains("[ContinueButton]") && results.Contains("\"" + Me.Name + "\"") && TouchScreen.Tap("ContinueButton"), 60f), game.Screen);
				Assert.True(game.RunUntil(() => game.InLobby || TouchScreen.Tap("CliamBtn") || TouchScreen.Tap("DiscardBtn"), 5f), game.Screen);
				Assert.True(game.RunUntil(() => game.InLobby, 60f), game.Screen);
				game.RunUntil(() => false, 2f); // the lobby's own profile request answered
			}
			finally
			{
				Players.MatchSeconds = 90;
			}
			return results;
		}

		// Mia, a new friend, invites the player: the notification slides in at the top; accepted, it slides out and
		// a match starts with Mia in it.
		[Fact]
		public void S4_J13_AGameInvitationAcceptedStartsAMatchWithTheFriend()
		{
			Assert.True(game.RunUntil(() => game.Screen.Contains("Mia invites you to play"), 5f), game.Screen);
			string results = PlayTheMatch(() =>
			{
				TapUntil("AcceptButton", () => game.InMatch);
				Assert.True(Logged("joins Mia"));
				Assert.DoesNotContain("InviteNotificationView", game.Screen);
			});
			Assert.Matches("Result:\\s+\"\\d\"\\s+\"Mia\"", results);
		}

		// Zoe, found and befriended, is in a match: her row offers to join it while it has time left; joined, the
		// match starts with Zoe in it.
		[Fact]
		public void S5_J13_JoiningAFriendInAMatchPlaysWithHer()
		{
			OpenFriendsPage();
			Search(Players.ZoeId.ToString(), () => game.Screen.Contains("Invite Zoe?"));
			TapUntil("InviteButton", () => Row("Zoe") != null);
			Assert.Equal("In a match", Row("Zoe").status.text);
			Assert.StartsWith("Join in ", Row("Zoe").joinText.text);
			string results = PlayTheMatch(() =>
			{
				TapUntil("joinButton", () => game.InMatch);
				Assert.True(Logged("joins Zoe"));
			});
			Assert.Matches("Result:\\s+\"\\d\"\\s+\"Zoe\"", results);
		}

		// The top-bar name opens the player's own profile, a friend's row that friend's.
		[Fact]
		public void S6_J27_TheTopBarNameAndAFriendsRowShowTheirProfiles()
		{
			TapUntil("playerNameBtn", () => PopupController<ProfilePopupController>.Instance.isVisible);
			Assert.Contains("\"" + Me.Name + "\"", game.Screen);
			Assert.Contains("Player ID: " + Me.Id, game.Screen);
			TapUntil("CloseBtn", () => !PopupController<ProfilePopupController>.Instance.isVisible);

			OpenFriendsPage();
			TapUntil("Zoe", () => PopupController<ProfilePopupController>.Instance.isVisible);
			Assert.Contains("Player ID: " + Players.ZoeId, game.Screen);
			TapUntil("CloseBtn", () => !PopupController<ProfilePopupController>.Instance.isVisible);
		}

		// An offline friend is notified once: his row says so, and "invite all" leaves him out the same day; an
		// online friend queued for the next match is invited when Play starts it.
		[Fact]
		public void S7_J28_AnOfflineFriendIsNotifiedOnceAndAnOnlineOneInvitedAtPlay()
		{
			OpenFriendsPage();
			TapUntil("notifyButton", () => Logged("Leo notified"));
			Assert.False(Row("Leo").notifyButton.isActiveAndEnabled);
			Assert.Equal("Notified", Row("Leo").actionTaken.text);

			Tap("invitAllButton");
			Assert.True(game.RunUntil(() => Logged("no notification to " + Players.MiaId), 5f));
			Assert.False(Logged("no notification to " + Players.LeoId));

			Row("Mia").inviteButton.Press();
			Assert.True(game.RunUntil(() => Row("Mia").actionTaken.isActiveAndEnabled, 2f), game.Screen);
			Tap("Battle");
			Assert.True(game.RunUntil(() => game.Screen.Contains("[playButton]"), 2f), game.Screen);
			PlayTheMatch(() => TapUntil("playButton", () => game.InMatch));
			Assert.True(Logged("Mia invited to the next match"));
		}

		// The player asks for an item, friends give it, the player collects it; then gives one to Mia.
		[Fact]
		public void S8_J29_AnAskedItemIsGivenCollectedAndGivenOn()
		{
			var items = Singleton<EatMe.GameData.PlayerGameDataService>.Instance;
			OpenFriendsPage();
			TapUntil("RequestGiftButton", () => PopupController<EatMe.Gifting.RequestItemPopupController>.Instance.isVisible);
			TapUntil("RequestButton", () => game.Screen.Contains("0/3") || game.Screen.Contains("1/3"));
			Assert.True(game.RunUntil(() => game.Screen.Contains("[CollectGiftButton]"), 10f), game.Screen);
			TapUntil("CollectGiftButton", () => items.GetItemCount(Players.GiftItemId) == Players.GiftRequestCount);
			Assert.True(PopupController<GiftCollectPopupController>.Instance.isVisible);
			Assert.Contains("Sea pearl", game.Screen);
			TapUntil("CloseButton", () => !PopupController<GiftCollectPopupController>.Instance.isVisible);
			Assert.True(game.RunUntil(() => game.Screen.Contains("[RequestGiftButton]"), 2f), game.Screen); // the request is gone

			Tap("showGiftRequestsButton");
			Assert.True(game.RunUntil(() => game.Screen.Contains("[GiftButton] \"Gift\""), 2f), game.Screen);
			TapUntil("GiftButton", () => items.GetItemCount(Players.GiftItemId) == Players.GiftRequestCount - 1);
			Assert.True(game.RunUntil(() => game.Screen.Contains("Thanks for your gift!"), 2f), game.Screen);
			Assert.Equal(2, game.Server.FindAccount(Players.MiaId).NeededItemCurCount);
		}

		static int RowsOf(string friend) => Object.FindObjectsOfType<FriendDataView>().Count(v => v.isActiveAndEnabled && v.name.text == friend);

		static string OnlineCount => Object.FindObjectOfType<EatMe.UI.Lobby_2_0.LobbyBottomBarNotificationView>().FriendCountText.text;

		static int Count(string text)
		{
			lock (serverLog) return serverLog.Count(line => line.Contains(text));
		}

		// Presence and friend data merge into the list by player id: a friend's row changes in place, an id that is
		// no friend changes nothing, and the bottom bar counts the friends online.
		[Fact]
		public void S9_J25_PresenceAndFriendUpdatesMergeIntoTheList()
		{
			OpenFriendsPage();
			Account leo = game.Server.FindAccount(Players.LeoId), zoe = game.Server.FindAccount(Players.ZoeId);
			Assert.Equal("2", OnlineCount);
			Me.Session.Send(new Calleza.Packets.SM_FRIEND_LOGGED_IN { friendId = leo.Id });
			Assert.True(game.RunUntil(() => Row("Leo").status.text == "Online", 2f), game.Screen);
			Assert.Equal("3", OnlineCount);
			Assert.True(Row("Leo").inviteButton.isActiveAndEnabled);

			Me.Session.Send(new Calleza.Packets.SM_FRIEND_LOGGED_OUT { friendId = leo.Id });
			Me.Session.Send(new Calleza.Packets.SM_FRIEND_LOGGED_IN { friendId = 4242 });
			Assert.True(game.RunUntil(() => Row("Leo").status.text == "Offline", 2f), game.Screen);
			Assert.Equal("2", OnlineCount);

			zoe.InMatch = false; // her match over, she is back in the lobby
			Me.Session.Send(new Calleza.Packets.SM_FRIEND_INFO { friendsList = new[] { zoe.Friend() } });
			Me.Session.Send(new Calleza.Packets.SM_NEW_FRIEND_DATA { friendData = game.Server.FindAccount(Players.MiaId).Friend() });
			Assert.True(game.RunUntil(() => Row("Zoe").status.text == "Online", 2f), game.Screen);
			zoe.InMatch = true;
			Assert.Equal(1, RowsOf("Zoe"));
			Assert.Equal(1, RowsOf("Mia"));
			Assert.Equal(3, Object.FindObjectsOfType<FriendDataView>().Count(v => v.isActiveAndEnabled));
		}

		// The request's progress shows until it is full; full, the collect button and the bottom bar's badge show;
		// collected (no request), the ask button is back.
		[Fact]
		public void S9_J29_TheGiftRequestShowsItsProgressThenTheCollectBadge()
		{
			OpenFriendsPage();
			var view = Object.FindObjectOfType<EatMe.UI.Lobby.LobbyFriendsView>();
			Me.Session.Send(new Calleza.Packets.SM_SELF_NEEDED_ITEM_INFO { neededItemId = Players.GiftItemId, neededItemCurCount = 1, neededItemReqCount = 3 });
			Assert.True(game.RunUntil(() => view.GiftProgressCount.text == "1/3", 2f), game.Screen);
			Assert.True(view.GiftRequestProgress.isActiveAndEnabled);
			Assert.False(view.CollectGiftButton.isActiveAndEnabled || view.RequestGiftButton.isActiveAndEnabled);
			Me.Session.Send(new Calleza.Packets.SM_SELF_NEEDED_ITEM_INFO { neededItemId = Players.GiftItemId, neededItemCurCount = 4, neededItemReqCount = 5 });
			Assert.True(game.RunUntil(() => view.GiftProgressCount.text == "4/5", 2f), game.Screen);
			Assert.Equal(4f, view.GiftRequestProgress.value); // more than the last request asked for

			Me.Session.Send(new Calleza.Packets.SM_SELF_NEEDED_ITEM_INFO { neededItemId = Players.GiftItemId, neededItemCurCount = 3, neededItemReqCount = 3 });
			Assert.True(game.RunUntil(() => view.CollectGiftButton.isActiveAndEnabled, 2f), game.Screen);
			Assert.False(view.GiftRequestProgress.isActiveAndEnabled);
			Assert.Equal("Gift to collect", Object.FindObjectOfType<EatMe.UI.Lobby_2_0.LobbyBottomBarNotificationView>().SocialNotificationText.text);

			Me.Session.Send(Me.NeededItem()); // the server's own state: no request
			Assert.True(game.RunUntil(() => view.RequestGiftButton.isActiveAndEnabled, 2f), game.Screen);
			Assert.False(view.CollectGiftButton.isActiveAndEnabled);
		}

		// A notification goes to a friend once a day: the client leaves a notified friend out of "invite all", the
		// server refuses another one within 24 h and takes it after.
		[Fact]
		public void S9_J28_AFriendIsNotifiedOnceADay()
		{
			var friends = Singleton<FriendService>.Instance;
			int sent = Count("Leo notified");
			friends.SendAllFriendsNotifications();
			friends.SendFriendNotification(Players.LeoId);
			Assert.True(game.RunUntil(() => Logged("no notification to " + Players.LeoId), 5f));
			Assert.Equal(sent, Count("Leo notified"));

			lock (Me) Me.Notified[Players.LeoId] = GameServer.Now.AddHours(-25);
			friends.SendFriendNotification(Players.LeoId);
			Assert.True(game.RunUntil(() => Count("Leo notified") == sent + 1, 5f));
		}

		// Social friends' ids go to the server once: it finds the players among them, the others leave the
		// list, and a refresh sends nothing again. A found friend notified on this device less than 24 h ago stays so.
		[Fact]
		public void S9_J25_SocialFriendsIdsAreSentOnce()
		{
			var friends = Singleton<FriendService>.Instance;
			int sent = Count("in  CM_PLAYERS_STATUS_EX");
			PlayerPrefs.SetString("InviteFriendTime_" + Players.ZoeId, System.DateTime.Now.AddHours(-23).Ticks.ToString());
			PlayerPrefs.SetString("InviteFriendTime_" + Players.LeoId, System.DateTime.Now.AddHours(-25).Ticks.ToString());
			friends.OnSocialFriendDataReceived(new List<FriendData>
			{
				new FriendData { SocialNetworkId = "g-zoe", Type = FriendData.FriendType.PlayService, Name = "Zoe" },
				new FriendData { SocialNetworkId = "g-leo", Type = FriendData.FriendType.PlayService, Name = "Leo" },
				new FriendData { SocialNetworkId = "g-nobody", Type = FriendData.FriendType.PlayService, Name = "Nobody" }
			});
			Assert.True(game.RunUntil(() => friends.GetFriends().Any(f => f.SocialNetworkId == "g-zoe"), 5f));
			Assert.Equal(Players.ZoeId, friends.GetFriends().First(f => f.SocialNetworkId == "g-zoe").PlayerId);
			Assert.DoesNotContain(friends.GetFriends(), f => f.SocialNetworkId == "g-nobody");
			Assert.True(friends.GetFriends().First(f => f.SocialNetworkId == "g-zoe").HasNotifiedInLast24h);
			Assert.False(friends.GetFriends().First(f => f.SocialNetworkId == "g-leo").HasNotifiedInLast24h);

			friends.RefreshFriendsStatus();
			friends.RefreshFriendsStatus();
			PlayerLoop.Run(30);
			Assert.Equal(sent + 1, Count("in  CM_PLAYERS_STATUS_EX"));
			friends.OnSocialFriendDataReceived(new List<FriendData>()); // signed out of the social network
		}

		// After ten games (the lobby's guided tutorial done) the lobby suggests the match's player who is no bot,
		// Sardine; the popup's button sends the request, she takes it and shows on the Friends page. A friend is not suggested.
		[Fact]
		public void S9_J26_AfterTenGamesAPlayerOfTheMatchIsSuggestedAndTakesTheRequest()
		{
			lock (Me)
			{
				Me.GamesPlayed = 9; // the login brings the count
				Me.OfflineRewardClaimed = true; // no popup over Play
				for (int slot = 0; slot < Me.Slots.Length; slot++) Me.EmptySlot(slot); // the tutorial's bowl opened: none resets the tutorial
			}
			PlayerPrefs.SetInt("LobbyTutorialStateNew", 53);
			game.Reconnect();
			Players.MatchSeconds = 2;
			try
			{
				game.PlayMatch();
				Assert.True(game.RunUntil(() => PopupController<PostBattleInvitePopupController>.Instance.isVisible, 5f), game.Screen);
				Assert.Contains("\"Sardine\"", game.Screen);
				TapUntil("InviteButton", () => Me.Friends.Contains(Players.SmallEaterOwner));
				game.PlayMatch(); // a friend now, she is suggested no more
				Assert.False(PopupController<PostBattleInvitePopupController>.Instance.isVisible, game.Screen);
			}
			finally
			{
				Players.MatchSeconds = 90;
			}
			OpenFriendsPage();
			Assert.True(game.RunUntil(() => Row("Sardine") != null, 5f), game.Screen);
		}

		// What the server refuses is answered: a gift nobody asked for brings the error popup; a request to an
		// id nobody has (here from the post-battle suggestion), or to a friend already, is not taken.
		[Fact]
		public void S9_J26_J29_RefusedGiftsAndRequestsAreAnswered()
		{
			Singleton<EatMe.Gifting.GiftService>.Instance.SendGift(Players.LeoId, Players.GiftItemId);
			Assert.True(game.RunUntil(() => PopupController<GenericPopupController>.Instance.isVisible, 5f), game.Screen);
			Assert.Contains("Can't send the gift", game.Screen);
			PopupController<GenericPopupController>.Instance.Hide();

			PopupController<PostBattleInvitePopupController>.Instance.Show(new Calleza.Packets.FriendDataBasePD { id = 999999, displayName = "Kim" });
			Assert.Contains("\"Kim\"", game.Screen);
			Tap("InviteButton");
			Assert.False(PopupController<PostBattleInvitePopupController>.Instance.isVisible);
			Singleton<FriendService>.Instance.SendFriendInvitation(Players.MiaId);
			Assert.True(game.RunUntil(() => Logged("friend request to " + Players.MiaId + " not taken"), 5f));
			Assert.True(Logged("friend request to 999999 not taken"));
		}
	}
}
