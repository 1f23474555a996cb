using System.Collections.Concurrent;
using System.Linq;
using BranoVex.Util;
using Calleza.Enums;
using Calleza.Packets;
using EatMe.Config;
using EatMe.FishCollection;
using EatMe.Scripts.GameData;
using EatMe.Tournament;
using EatMe.Host;
using EatMe.Leaderboard;
using EatMe.OfflineReward;
using EatMe.Profile;
using EatMe.Util;
using LocalServer;
using UnityEngine;
using Xunit;
using NetServer = BranoVex.Network.Server;
using ServerData = LocalServer.GameData;

namespace EatMe.Tests.Jobs
{
	// The tournament and the leaderboards, from the lobby's bottom bar against the server stand-in.
	[Collection("Game")]
	public class BoardsJobsTests : System.IDisposable
	{
		readonly BootedGame game;
		readonly ConcurrentQueue<string> serverLog = new ConcurrentQueue<string>();
		readonly Account account;

		readonly int matchSeconds = ServerData.MatchSeconds, tournamentMatchSeconds = ServerData.TournamentMatchSeconds;

		public BoardsJobsTests(BootedGame game)
		{
			this.game = game;
			game.NewPlayer();
			game.Server.Output = serverLog.Enqueue;
			Assert.True(game.RunUntil(() => game.InLobby), game.Screen);
			account = game.Server.FindAccount(NetServer.INSTANCE.AuthServer.AccountId);
			account.TournamentStars = 7; // earned in seasons before: tier 2 and 2 stars, sent with the registration
			// The pages open from the first match on (PlayerPrefs BATTLE_COUNT_TO_UNLOCK_*), as the bottom bar reads them.
			var config = MonoSingleton<ConfigService>.Instance;
			config.SetPlayerPref(ConfigNames.BATTLE_COUNT_TO_UNLOCK_LEADERBOARD, 0);
			config.SetPlayerPref(ConfigNames.BATTLE_COUNT_TO_UNLOCK_TOURAMENT, 0);
			var bar = Object.FindObjectOfType<ControllerLobbyBottomBar>();
			bar.buttonTrophy.SetUnlockRequire(config.GetConfigInt(ConfigNames.BATTLE_COUNT_TO_UNLOCK_LEADERBOARD));
			bar.buttonTournament.SetUnlockRequire(config.GetConfigInt(ConfigNames.BATTLE_COUNT_TO_UNLOCK_TOURAMENT));
			bar.UpdateBlockImages();
		}

		// Each test leaves the lobby on its Battle page, as the other classes sharing the game expect it.
		public void Dispose()
		{
			ServerData.MatchSeconds = matchSeconds;
			ServerData.TournamentMatchSeconds = tournamentMatchSeconds;
			ServerData.BoardRefreshSec = 60;
			if (TouchScreen.Tap("Battle")) game.RunUntil(() => game.Screen.Contains("[playButton]"), 3f);
		}

		int Requests(string packet) => serverLog.Count(line => (line + " ").Contains("] in  " + packet));

		void Tap(string name, string thenShown, float seconds = 5f)
		{
			Assert.True(TouchScreen.Tap(name), "no " + name + " on\n" + game.Screen);
			Assert.True(game.RunUntil(() => game.Screen.Contains(thenShown), seconds), "no " + thenShown + " on\n" + game.Screen);
		}

		// The page opens on the board shown last; its tabs answer once that board is in (the loading panel gone).
		void OpenLeaderboardPage()
		{
			Tap("Leaderboard", "LeaderboardPage:");
			var view = Object.FindObjectOfType<LobbyLeaderboardView>();
			Assert.True(game.RunUntil(() => !view.LoadingPanel.activeSelf, 5f), game.Screen);
		}

		static string Row(int rank, long points, string name) => "[LobbyLeaderboardRankItemView(Clone)] \"" + rank + "\" \"" + points + "\" \"" + name + "\"";

		// A board past its refresh time is asked again; with a fresh time the global board lists the players by points
		// with the player's own rank, weekly and daily are each asked once, then come from the cache; the prize toggle shows a board's rewards; the friends board is built from the
		// friends list without the server; a row opens that player's profile, a board player's too, with the most trophies
		// it has had (the player's after a match's trophies).
		[Fact]
		public void TheLeaderboardPageShowsEachBoardByPointsAsksEachOnceThenUsesItsCache()
		{
			ServerData.MatchSeconds = 1;
			game.PlayMatch();
			OpenLeaderboardPage();
			ServerData.BoardRefreshSec = 0; // boards with no fresh time: each is asked again
			Tap("weeklyBtn", Row(1, 260, "Barracuda"));
			Tap("dailyBtn", Row(1, 40, "Barracuda"));
			Tap("weeklyBtn", Row(1, 260, "Barracuda"));
			Assert.Equal(2, Requests("CM_REQUEST_LEADERBOARD groupId=0 rankingId=2 "));
			ServerData.BoardRefreshSec = 60;

			Tap("globalBtn", Row(1, 900, "Barracuda"));
			Assert.Contains(Row(5, account.BoardPoints[0], account.Name), game.Screen);
			Tap("weeklyBtn", Row(1, 260, "Barracuda"));
			Assert.Contains("Weekly board ends in", game.Screen);
			Tap("dailyBtn", Row(1, 40, "Barracuda"));
			Tap("weeklyBtn", Row(1, 260, "Barracuda"));
			Tap("globalBtn", Row(1, 900, "Barracuda"));
			Tap("dailyBtn", Row(1, 40, "Barracuda"));
			Assert.Equal(1, Requests("CM_REQUEST_LEADERBOARD groupId=0 rankingId=0 "));
			Assert.Equal(3, Requests("CM_REQUEST_LEADERBOARD groupId=0 rankingId=2 "));
			Assert.Equal(2, Requests("CM_REQUEST_LEADERBOARD groupId=0 rankingId=1 "));

			Tap("switchPrizeBtn", "\"4 - 10\"");
			Assert.Contains("[Top1] \"1\"", game.Screen);
			Assert.Contains("Daily rewards", game.Screen);
			Tap("switchPrizeBtn", Row(1, 40, "Barracuda"));

			Tap("friendBtn", Row(1, account.BoardPoints[0], account.Name));
			Assert.DoesNotContain("Barracuda", game.Screen);
			Assert.Equal(0, Requests("CM_REQUEST_LEADERBOARD groupId=0 rankingId=3 "));

			Tap("globalBtn", Row(1, 900, "Barracuda"));
			Tap("Barracuda", "\"Player ID: 11\"");
			Assert.Equal("900", Object.FindObjectOfType<ProfilePopupView>().HighestTrophyValue.ValueText.text);
			Tap("CloseBtn", Row(1, 900, "Barracuda"));
			Tap(account.Name, "\"Player ID: " + account.Id + "\"");
			Assert.True(account.BoardPoints[0] > 0);
			Assert.Equal(account.BoardPoints[0].ToString(), Object.FindObjectOfType<ProfilePopupView>().HighestTrophyValue.ValueText.text);
			Assert.True(TouchScreen.Tap("CloseBtn"));
			Assert.True(game.RunUntil(() => !PopupController<ProfilePopupController>.Instance.isVisible, 3f));
		}

		// A board whose reset time has passed (a season's standing asked from the offline reward) gives the rank
		// in the reward popup, and its Leaderboard button the final-standing popup, not the page.
		[Fact]
		public void ABoardPastItsResetGoesToTheFinalStandingPopup()
		{
			var reward = new SM_OFFLINE_REWARD { id = 7, rewardType = OfflineRewardType.TOURNAMENT, args = new[] { "0", "3", "", "" }, reward = new FishBowlTemplate { rarity = FishBowlRarity.RARE, rewards = new FishBowlReward[0] } };
			var popup = PopupController<OfflineRewardPopupController>.Instance;
			popup.Show(reward, false);
			Assert.True(game.RunUntil(() => game.Screen.Contains("Your rank: 5"), 3f), game.Screen);
			Assert.Equal(1, Requests("CM_REQUEST_LEADERBOARD groupId=1 rankingId=0 periodId=3 "));

			Tap("leaderboardBtn", "LobbyLeaderboardFinalStandingPopupController:");
			var standing = PopupController<LobbyLeaderboardFinalStandingPopupController>.Instance;
			Assert.True(game.RunUntil(() => game.Screen.Contains(Row(5, 0, account.Name)), 3f), game.Screen);
			Assert.Contains("[Top1] \"1\" \"120\" \"Barracuda\"", game.Screen);
			Tap("closeBtn", "LobbyView");
			Assert.False(standing.isVisible);
			popup.Hide();
		}

		// The Tournament page offers to join, with the prizes of the player's tier; Join registers (the board, the top bar,
		// the fish panel with the tier from the stars and that tier's prize list show); Battle selects the fish and plays it in
		// the tournament, which puts it on cooldown, counted down one a second. A fish on cooldown battles only with a ticket
		// (item 30000), which the server takes; without one its Battle-now is blocked.
		[Fact]
		public void TheTournamentPageJoinsThenBattlesAFishThenOnlyWithATicketWhileItCoolsDown()
		{
			Tap("Tournament", "[joinButton]");
			Assert.Contains("tournamentTopbarView:", game.Screen);
			Assert.Equal(3, Object.FindObjectOfType<TournamentJoinPanelView>().GetComponentsInChildren<RewardImageView>().Length);
			Tap("joinButton", "tournament_tier_2");
			Tap("switchPrizeBtn", "Season rewards");
			Assert.Contains("\"4 - 10\"", game.Screen);
			Tap("switchPrizeBtn", Row(1, 120, "Barracuda"));
			Assert.True(account.TournamentRegistered);
			Assert.Contains(Row(1, 120, "Barracuda"), game.Screen);
			Assert.Contains(Row(5, 0, account.Name), game.Screen);
			Assert.Contains("\"1/3\"", game.Screen); // one ticket of at most three
			Assert.Equal(2, GameDataContainer.PlayerData.StarCount);

			ServerData.TournamentMatchSeconds = 1; // the tournament's matches end soon
			Tap("battleBtn", "LoadingView");
			Assert.True(game.RunUntil(() => Requests("CM_PLAY_TOURNAMENT isJoystick=True alwaysMove=True payWithTicket=False ") == 1, 3f));
			Assert.Equal(1, Requests("CM_SELECT_FISH fishId=0 "));
			Assert.True(game.RunUntil(() => account.OnTournamentCooldown(ServerData.StarterFishId, GameServer.Now), 3f));
			Assert.True(game.RunUntil(() => FishCollectionService.Instance.GetCollectedFish(0).coolDownRemainTimeInSec > 0, 3f));
			// A whole tournament match outlasts the client's two-minute board, so its results ask for the board anew and
			// show the points and the places gained.
			typeof(LeaderboardService).GetField("tournamentLeaderboardReceivedTime", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
				.SetValue(Singleton<LeaderboardService>.Instance, System.DateTime.Now.AddMinutes(-2));
			Assert.True(game.RunUntil(() => Object.FindObjectOfType<EatMe.GameOver.PlayerStatsRewardView>()?.pointsText.text.Length > 0, 60f), game.Screen);
			var stats = Object.FindObjectOfType<EatMe.GameOver.PlayerStatsRewardView>();
			Assert.Equal((account.TournamentPoints.ToString(), "+1"), (stats.pointsText.text, stats.rankDiffText.text));
			game.FinishMatch(); // its end brings the lobby back
			Assert.True(account.TournamentPoints > 0); // the match's trophies, on the tournament board

			Tap("Tournament", "[battleNowBtn]");
			Assert.DoesNotContain("[battleBtn]", game.Screen);
			var clock = Object.FindObjectsOfType<TournamentFishItemView>().First(item => item.fishId == 0).clockView.clockText;
			var left = System.TimeSpan.ParseExact(clock.text, @"%m\m\ ss\s", null);
			game.RunUntil(() => false, 2f);
			Assert.InRange((left - System.TimeSpan.ParseExact(clock.text, @"%m\m\ ss\s", null)).TotalSeconds, 1, 3);
			Tap("battleNowBtn", "LoadingView");
			Assert.True(game.RunUntil(() => Requests("CM_PLAY_TOURNAMENT isJoystick=True alwaysMove=True payWithTicket=True ") == 1, 3f));
			Assert.True(game.RunUntil(() => account.Tickets == 0 && GameDataContainer.PlayerData.TicketCount == 0, 3f));
			game.FinishMatch();

			Tap("Tournament", "tournamentFishPanelView:");
			var panel = Object.FindObjectOfType<TournamentsFishPanelView>();
			Assert.True(game.RunUntil(() => panel.buttonNowBlockMask.gameObject.activeInHierarchy, 3f), game.Screen);
			Assert.False(TouchScreen.Tap("battleNowBtn"));
			Assert.False(TouchScreen.Tap("battleBtn"));
		}

		// The tier is one per five stars, counted from 1; the rank-up popup animates from the tier before the stars won.
		[Fact]
		public void TheTierComesFromEachFiveStarsAndTheRankUpPopupShowsIt()
		{
			var player = GameDataContainer.PlayerData;
			Assert.Equal(1, (int)player.CalculateTier(4));
			Assert.Equal(2, (int)player.CalculateTier(5));
			Assert.Equal(3, (int)player.CalculateTier(14));

			var popup = PopupController<TournamentRankUpPopupController>.Instance;
			popup.Show(0);
			Assert.True(game.RunUntil(() => game.Screen.Contains("You reached the " + (int)player.TournamentTier + " tier!"), 3f), game.Screen);
			Tap("Background", "LobbyView");
			Assert.False(popup.isVisible);
		}
	}
}
