using System;
using System.Linq;
using System.Reflection;
using BranoVex.Util;
using Calleza.Enums;
using Calleza.Packets;
using EatMe.Achievement;
using EatMe.FishBowl;
using EatMe.Host;
using EatMe.Mission;
using EatMe.UI.Announcements;
using LocalServer;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;
using NetServer = BranoVex.Network.Server;

namespace EatMe.Tests.Jobs
{
	// A device whose task and quest buttons are unlocked from the first match on (PlayerPrefs BATTLE_COUNT_TO_UNLOCK_*).
	public class MissionsGame : BootedGame
	{
		protected override void BeforeStart()
		{
			PlayerPrefs.SetString("BATTLE_COUNT_TO_UNLOCK_TASK", "0");
			PlayerPrefs.SetString("BATTLE_COUNT_TO_UNLOCK_QUEST", "0");
		}

		public Account Account => Server.FindAccount(NetServer.INSTANCE.AuthServer.AccountId);

		// A match ends on the server: its AfterMatch* hooks run as the match's own end runs them.
		public void EndMatch(MatchSummary match)
		{
			var sessions = (System.Collections.IList)typeof(GameServer).GetField("sessions", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Server);
			object session;
			lock (sessions) session = sessions[sessions.Count - 1];
			typeof(MasterSession).GetMethod("RunHooks", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(session, new object[] { "AfterMatch", new object[] { match } });
		}

		// The server goes away and comes back: the game reconnects and logs in again (the login sequence runs again).
		public void LogInAgain()
		{
			StopServer();
			Assert.True(RunUntil(() => PopupController<DisconnectPopupController>.Instance.isVisible, 5f));
			StartServer();
			Assert.True(RunUntil(() => InLobby, 15f), Screen);
		}
	}

	[Collection("Engine")]
	public class MissionsJobsTests : IClassFixture<MissionsGame>
	{
		readonly MissionsGame game;

		public MissionsJobsTests(MissionsGame game)
		{
			this.game = game;
			game.StartServer();
			Assert.True(game.RunUntil(() => game.InLobby && MissionService.Instance.GetQuestsCount() > 0), game.Screen);
			PopupController<QuestCompletePopupController>.Instance.Hide();
		}

		static int Bowls(FishBowlRarity rarity) => Enumerable.Range(0, 5).Count(slot => FishBowlService.Instance.GetBowlRarityForSlot(slot) == rarity);

		// J18: matches move the daily task on; the task popup shows both tasks with their progress; Claim brings the
		// reward bowl and the task shows done.
		[Fact]
		public void MatchesCompleteTheDailyTaskAndClaimingItBringsItsBowl()
		{
			Assert.True(TouchScreen.Tap("taskButton"), game.Screen);
			Assert.True(PopupController<MissionPopupController>.Instance.isVisible);
			Assert.Contains("\"Play 3 battles\"", game.Screen);
			Assert.Contains("\"0/3\"", game.Screen);
			Assert.Contains("\"Eat 300 food\"", game.Screen);
			Assert.DoesNotContain("[claimDaily]", game.Screen);
			Assert.True(TouchScreen.Tap("closeMission"));
			Assert.False(PopupController<MissionPopupController>.Instance.isVisible);

			int updates = 0;
			Action counted = () => updates++;
			MissionService.Instance.OnQuestStatesUpdated += counted;
			for (int i = 0; i < 3; i++) game.EndMatch(new MatchSummary { FoodEaten = 20 });
			Assert.True(game.RunUntil(() => updates == 9, 5f)); // the daily and weekly task and the food quest, three times
			MissionService.Instance.OnQuestStatesUpdated -= counted;
			Assert.True(TouchScreen.Tap("taskButton"));
			Assert.Contains("\"3/3\"", game.Screen);
			Assert.Contains("\"60/300\"", game.Screen);

			Assert.True(TouchScreen.Tap("claimDaily"));
			Assert.False(PopupController<MissionPopupController>.Instance.isVisible);
			Assert.True(game.RunUntil(() => Bowls(FishBowlRarity.DAILY_TASK) == 1, 5f), game.Screen);
			Assert.Equal(-1, game.Account.Tasks[0].progress);

			Assert.True(TouchScreen.Tap("taskButton"));
			Assert.DoesNotContain("Play 3 battles", game.Screen);
			Assert.Contains("\"Eat 300 food\"", game.Screen);
			TouchScreen.Tap("closeMission");
		}

		// J18: fish eaten in a match complete a quest: the quest button shows its check, the quest popup lists the
		// quests, and Claim takes the quest away and brings its bowl.
		[Fact]
		public void AQuestCompletedInAMatchIsListedAndClaimedFromTheQuestPopup()
		{
			var questButton = UnityEngine.Object.FindObjectOfType<QuestButtonView>();
			Assert.False(questButton.checkIcon.gameObject.activeSelf);
			Assert.DoesNotContain("\"!\"", game.Screen);
			game.EndMatch(new MatchSummary { Kills = 5 });
			Assert.True(game.RunUntil(() => MissionService.Instance.HasQuestsToClaim(), 5f));
			Assert.True(questButton.checkIcon.gameObject.activeSelf);
			Assert.Contains("\"!\"", game.Screen);
			Assert.True(PopupController<QuestCompletePopupController>.Instance.isVisible);
			Assert.Contains("MissionName_101", game.Screen);
			PopupController<QuestCompletePopupController>.Instance.Hide();

			Assert.True(TouchScreen.Tap("questButton"), game.Screen);
			string screen = game.Screen;
			Assert.Contains("\"Eat 5 fish\"", screen);
			Assert.Contains("\"5/5\"", screen);
			Assert.Contains("\"Eat 100 food\"", screen);
			Assert.Single(screen.Split('\n'), l => l.Contains("[claimQuest]"));

			Assert.True(TouchScreen.Tap("claimQuest"));
			Assert.True(game.RunUntil(() => MissionService.Instance.GetQuestsCount() == 1 && Bowls(FishBowlRarity.UNCOMMON) == 1, 5f), game.Screen);
			Assert.DoesNotContain(game.Account.Tasks, t => t.taskId == 101);
			Assert.False(questButton.checkIcon.gameObject.activeSelf);
			Assert.True(TouchScreen.Tap("closeButton"));
			Assert.False(PopupController<QuestPopupController>.Instance.isVisible);
		}

		// A claim the server refuses (not completed, or claimed already) changes nothing on either side.
		[Fact]
		public void AClaimForATaskNotCompletedOrClaimedAlreadyIsRefused()
		{
			long coins = game.Account.Coins;
			int bowls = game.Account.Slots.Count(s => s.state != FishBowlSlotState.EMPTY);
			MissionService.Instance.ClaimDailyTaskReward(102, DailyTaskPeriod.NONE);
			MissionService.Instance.ClaimDailyTaskReward(2, DailyTaskPeriod.WEEKLY);
			MissionService.Instance.ClaimDailyTaskReward(999, DailyTaskPeriod.NONE);
			game.RunUntil(() => false, 0.5f);
			Assert.Contains(MissionService.Instance.GetQuestMisions(), q => q.TaskId == 102);
			Assert.Contains(game.Account.Tasks, t => t.taskId == 102 && t.progress < t.maxProgress);
			Assert.Equal(bowls, game.Account.Slots.Count(s => s.state != FishBowlSlotState.EMPTY));
			Assert.Equal(coins, game.Account.Coins);
		}

		// J35: with the update notice on, the lobby shows the update popup with its coins; its buttons close it. An update
		// done pays its coins once.
		[Fact]
		public void TheUpdateNoticeAndTheUpdateRewardShowTheirCoinsAndClose()
		{
			try
			{
				LocalServer.GameData.UpdateReward = 100;
				game.LogInAgain();
				Assert.True(game.RunUntil(() => PopupController<ControllerPopupUpdate>.Instance.isVisible, 3f));
				Assert.Contains("update and get 100 coins", game.Screen);
				Assert.True(TouchScreen.Tap("laterButton"));
				Assert.False(PopupController<ControllerPopupUpdate>.Instance.isVisible);

				LocalServer.GameData.UpdateReward = 0;
				LocalServer.GameData.UpdateDoneReward = 30;
				long coins = game.Account.Coins;
				game.LogInAgain();
				Assert.True(game.RunUntil(() => PopupController<ControllerPopupUpdate>.Instance.isVisible, 3f));
				Assert.Contains("You got 30 coins", game.Screen);
				Assert.Equal(coins + 30, EatMe.Scripts.GameData.GameDataContainer.PlayerData.coin);
				Assert.True(TouchScreen.Tap("okButton"));
				Assert.False(PopupController<ControllerPopupUpdate>.Instance.isVisible);

				game.LogInAgain();
				game.RunUntil(() => false, 0.5f);
				Assert.False(PopupController<ControllerPopupUpdate>.Instance.isVisible);
				Assert.Equal(coins + 30, game.Account.Coins);
			}
			finally
			{
				LocalServer.GameData.UpdateReward = LocalServer.GameData.UpdateDoneReward = 0;
			}
		}

		// J36: double-coin day switches the play button; a toast shows its text, then goes.
		[Fact]
		public void DoubleCoinDaySwitchesThePlayButtonAndAToastShowsThenGoes()
		{
			Assert.DoesNotContain("Double coins!", game.Screen);
			try
			{
				LocalServer.GameData.DoubleCoinDay = true;
				game.LogInAgain();
				Assert.True(game.RunUntil(() => game.Screen.Contains("[playButton] \"Play\" \"Double coins!\""), 3f), game.Screen);
			}
			finally
			{
				LocalServer.GameData.DoubleCoinDay = false;
			}
			game.LogInAgain();
			Assert.True(game.RunUntil(() => !game.Screen.Contains("Double coins!"), 3f));

			ServiceAnnouncements.Instance.ShowAnnouncement(AnnouncementType.SKIN_ALREADY_OWNED, "You already own Piranha.");
			Assert.True(game.RunUntil(() => game.Screen.Contains("\"You already own Piranha.\""), 1f), game.Screen);
			Assert.True(game.RunUntil(() => !game.Screen.Contains("You already own Piranha."), 5f));
		}

		// Signs in to Play Games (the local player) and loads its achievement list into AchievementService, as
		// SocialService.GetAchievementData does after the sign-in.
		AchievementService SignedInAchievements()
		{
			var achievements = AchievementService.Instance;
			Social.localUser.Authenticate(ok => Assert.True(ok));
			if (achievements.achievementCategoryList.Count == 0)
				Social.LoadAchievements(list => achievements.OnReceivingAchievmentData(list.ToList()));
			Assert.True(game.RunUntil(() => achievements.achievementCategoryList.Count == Enum.GetValues(typeof(AchievementType)).Length, 2f));
			return achievements;
		}

		// J33: once the player is signed in to Play Games and its achievement list has loaded, coins collected in
		// matches reach CollectCoin100: the game reports it and the server's reward is counted, once.
		[Fact]
		public void AnAchievementReachingItsStepIsReportedAndRewardedOnce()
		{
			long coins = game.Account.Coins;
			var received = new System.Collections.Concurrent.ConcurrentQueue<string>();
			game.Server.Output = line => { if (line.Contains("] in  ")) received.Enqueue(line); };
			try
			{
				var achievements = SignedInAchievements();
				int completed = achievements.achievementsCompletedInGame, earned = achievements.coinsEarnedFromAchievements;
				achievements.UpdateCoinCount(60);
				game.RunUntil(() => false, 0.5f);
				Assert.Equal(completed, achievements.achievementsCompletedInGame);
				achievements.UpdateCoinCount(40);
				Assert.True(game.RunUntil(() => achievements.achievementsCompletedInGame == completed + 1, 3f));
				Assert.Equal(earned + LocalServer.GameData.AchievementCoins, achievements.coinsEarnedFromAchievements);
				Assert.Contains(AchievementID.CollectCoin100, game.Account.RewardedAchievements);
				Assert.Equal(coins + LocalServer.GameData.AchievementCoins, game.Account.Coins);
				Assert.Single(received, l => l.Contains("CM_CLIENT_EVENT_WITH_VALUE") && l.Contains("=UNLOCKED_ACHIEVEMENT") && l.Contains("=CollectCoin100"));
				Assert.Single(received, l => l.Contains("CM_ACHIEVEMENT_DONE"));

				achievements.UpdateCoinCount(100);
				game.RunUntil(() => false, 0.5f);
				Assert.Equal(completed + 1, achievements.achievementsCompletedInGame);
			}
			finally
			{
				GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
				game.Server.Output = line => { };
			}
		}

		// The counters reach their steps: a size achievement at its size, a leaderboard one once its count of top-5
		// places reaches its step; each completes once.
		[Fact]
		public void AchievementCountersCompleteAnAchievementAtItsStepOnly()
		{
			try
			{
				var achievements = SignedInAchievements();
				int completed = achievements.achievementsCompletedInGame;
				achievements.UpdateFishSize(499);
				achievements.UpdateLeaderBoardPos(7);
				game.RunUntil(() => false, 0.5f);
				Assert.Equal(completed, achievements.achievementsCompletedInGame);

				achievements.UpdateFishSize(500);
				Assert.True(game.RunUntil(() => achievements.achievementsCompletedInGame == completed + 1, 3f));
				Assert.Contains(AchievementID.FishSize500, game.Account.RewardedAchievements);
				achievements.UpdateLeaderBoardPos(3);
				Assert.True(game.RunUntil(() => achievements.achievementsCompletedInGame == completed + 2, 3f));
				Assert.Contains(AchievementID.LBoardTop5FirstTime, game.Account.RewardedAchievements);

				achievements.UpdateFishSize(800);
				achievements.UpdateLeaderBoardPos(4);
				game.RunUntil(() => false, 0.5f);
				Assert.Equal(completed + 2, achievements.achievementsCompletedInGame);
				Assert.DoesNotContain(AchievementID.FishSize1500, game.Account.RewardedAchievements);
			}
			finally
			{
				GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
			}
		}

		// The task popup shows the DAILY and the WEEKLY task: it cannot open before both have come.
		[Fact]
		public void TheTaskPopupNeedsBothTheDailyAndTheWeeklyTask()
		{
			var missions = new MissionService();
			MethodInfo received = typeof(MissionService).GetMethod("OnReceivedTaskInfo", BindingFlags.NonPublic | BindingFlags.Instance);
			received.Invoke(missions, new object[] { new SM_DAILY_TASK_INFO { taskId = 7, fishId = -1, period = DailyTaskPeriod.DAILY, progress = 1, maxProgress = 2 } });
			Assert.Throws<System.Collections.Generic.KeyNotFoundException>(() => missions.ShowDailyTaskPopup());
			Assert.False(PopupController<MissionPopupController>.Instance.isVisible);

			received.Invoke(missions, new object[] { new SM_DAILY_TASK_INFO { taskId = 8, fishId = -1, period = DailyTaskPeriod.WEEKLY, progress = 0, maxProgress = 9 } });
			missions.ShowDailyTaskPopup();
			Assert.True(PopupController<MissionPopupController>.Instance.isVisible);
			Assert.Contains("\"1/2\"", game.Screen);
			Assert.Contains("\"0/9\"", game.Screen);
			TouchScreen.Tap("closeMission");
		}
	}
}
