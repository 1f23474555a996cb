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
using ServerData = LocalServer.GameData;

namespace EatMe.Tests.Jobs
{
	// Missions, achievements, the update notice, announcements and badges. The game is shared
	// with the other job tests, so each test starts from whatever state the account has.
	[Collection("Game")]
	public class MissionsJobsTests
	{
		readonly BootedGame game;

		public MissionsJobsTests(BootedGame game)
		{
			this.game = game;
			game.NewPlayer();
			Assert.True(game.RunUntil(() => game.InLobby && MissionService.Instance.GetQuestMisions().Length > 0), game.Screen);
			PopupController<QuestCompletePopupController>.Instance.Hide();
		}

		Account Account => game.Server.FindAccount(NetServer.INSTANCE.AuthServer.AccountId);

		SM_DAILY_TASK_INFO ServerTask(int id) => Account.Tasks.FirstOrDefault(t => t.taskId == id);

		static int Bowls(FishBowlRarity rarity) => Enumerable.Range(0, 5).Count(slot => FishBowlService.Instance.GetBowlRarityForSlot(slot) == rarity);

		// A match ends on the server: its AfterMatch* hooks run as the match's own end runs them; then the game takes in
		// the task updates.
		void EndMatch(MatchSummary match)
		{
			int updates = 0;
			Action counted = () => updates++;
			int changed = Account.Tasks.Count(t => t.progress >= 0 && t.progress < t.maxProgress
				&& (t.type == DailyTaskType.PLAY_BATTLES || t.type == DailyTaskType.EAT_FOOD && match.FoodEaten > 0 || t.type == DailyTaskType.EAT_FISH && match.Kills > 0));
			MissionService.Instance.OnQuestStatesUpdated += counted;
			var sessions = (System.Collections.IList)typeof(GameServer).GetField("sessions", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game.Server);
			object session;
			lock (sessions) session = sessions[sessions.Count - 1];
			typeof(MasterSession).GetMethod("RunHooks", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(session, new object[] { "AfterMatch", new object[] { match } });
			Assert.True(game.RunUntil(() => updates >= changed, 5f));
			MissionService.Instance.OnQuestStatesUpdated -= counted;
		}

		// Matches move the daily task on; the task popup shows the daily and weekly task with their progress; Claim
		// brings the reward bowl and the task shows done.
		[Fact]
		public void MatchesCompleteTheDailyTaskAndClaimingItBringsItsBowl()
		{
			Assert.True(TouchScreen.Tap("taskButton"), game.Screen);
			Assert.True(PopupController<MissionPopupController>.Instance.isVisible);
			Assert.Contains("\"Play 3 battles\"", game.Screen);
			Assert.Contains("\"" + ServerTask(1).progress + "/3\"", game.Screen);
			Assert.Contains("\"Eat 300 food\"", game.Screen);
			Assert.Equal(ServerTask(1).progress == 3, game.Screen.Contains("[claimDaily]")); // no Claim before the task is completed
			Assert.True(TouchScreen.Tap("closeMission"));
			Assert.False(PopupController<MissionPopupController>.Instance.isVisible);

			while (ServerTask(1).progress < 3)
			{
				int food = ServerTask(2).progress;
				EndMatch(new MatchSummary { FoodEaten = 20 });
				Assert.Equal(Math.Min(300, food + 20), ServerTask(2).progress);
			}
			Assert.True(TouchScreen.Tap("taskButton"));
			Assert.Contains("\"3/3\"", game.Screen);
			Assert.Contains("\"" + ServerTask(2).progress + "/300\"", game.Screen);

			int bowls = Bowls(FishBowlRarity.DAILY_TASK);
			Assert.True(TouchScreen.Tap("claimDaily"), game.Screen);
			Assert.False(PopupController<MissionPopupController>.Instance.isVisible);
			Assert.True(game.RunUntil(() => Bowls(FishBowlRarity.DAILY_TASK) == bowls + 1, 5f), game.Screen);
			Assert.Equal(-1, ServerTask(1).progress);

			Assert.True(TouchScreen.Tap("taskButton"));
			Assert.DoesNotContain("Play 3 battles", game.Screen);
			Assert.Contains("\"Eat 300 food\"", game.Screen);
			Assert.True(TouchScreen.Tap("closeMission"));
		}

		// Fish eaten in a match complete a quest: the quest button shows its badge, the quest popup lists the
		// quests, and Claim takes the quest away and brings its bowl.
		[Fact]
		public void AQuestCompletedInAMatchIsListedAndClaimedFromTheQuestPopup()
		{
			var questButton = UnityEngine.Object.FindObjectOfType<QuestButtonView>();
			bool completedBefore = ServerTask(101).progress >= ServerTask(101).maxProgress;
			Assert.Equal(MissionService.Instance.HasQuestsToClaim(), questButton.checkIcon.gameObject.activeSelf);
			EndMatch(new MatchSummary { Kills = 5 });
			Assert.True(MissionService.Instance.HasQuestsToClaim());
			Assert.True(questButton.checkIcon.gameObject.activeSelf);
			Assert.Contains("\"!\"", game.Screen);
			if (!completedBefore)
			{
				Assert.True(PopupController<QuestCompletePopupController>.Instance.isVisible);
				Assert.Contains("Fish hunter", game.Screen);
				PopupController<QuestCompletePopupController>.Instance.Hide();
			}

			Assert.True(TouchScreen.Tap("questButton"), game.Screen);
			string screen = game.Screen;
			Assert.Contains("\"Eat 5 fish\"", screen);
			Assert.Contains("\"5/5\"", screen);
			Assert.Contains("\"Eat 100 food\"", screen);
			int quests = MissionService.Instance.GetQuestsCount(), bowls = Bowls(FishBowlRarity.UNCOMMON);
			var claim = UnityEngine.Object.FindObjectsOfType<QuestItemView>().Single(q => q.TaskId == 101).claimButton;
			Assert.True(claim.Press());
			Assert.True(game.RunUntil(() => MissionService.Instance.GetQuestsCount() == quests - 1 && Bowls(FishBowlRarity.UNCOMMON) == bowls + 1, 5f), game.Screen);
			Assert.Null(ServerTask(101));
			Assert.Equal(MissionService.Instance.HasQuestsToClaim(), questButton.checkIcon.gameObject.activeSelf);
			Assert.True(TouchScreen.Tap("closeButton"));
			Assert.False(PopupController<QuestPopupController>.Instance.isVisible);
		}

		// In a match, eating another fish shows the kill banner; the match's end moves the tasks on (a battle,
		// a fish eaten) and the game shows the new progress.
		[Fact]
		public void EatingAFishInAMatchShowsTheKillBannerAndMovesTheTasksOn()
		{
			var before = Account.Tasks.ToDictionary(t => t.taskId, t => t.progress);
			try
			{
				ServerData.MatchSeconds = 5;
				ServerData.StartFood = 400; // larger than the big eater by the size difference a fish needs to eat another
				ServerData.BigEaterX = 8f;  // and close by, to the right
				var kill = (KillAnnouncmentController)EatMe.UI.Game.GameController.Instance.GetAnnouncmentControllers().Single(c => c is KillAnnouncmentController);
				Assert.True(TouchScreen.Tap("playButton"), game.Screen);
				Assert.True(game.RunUntil(() => game.InMatch, 30f), game.Screen);
				Assert.True(TouchScreen.Joystick(1, 0));
				Assert.True(game.RunUntil(() => kill.isShowing, 10f), game.Screen);
				TouchScreen.Release();
				Assert.True(game.RunUntil(() => game.ResultsShown && TouchScreen.Tap("ContinueButton"), 60f), game.Screen);
				Assert.True(game.RunUntil(() => game.InLobby || TouchScreen.Tap("CliamBtn") || TouchScreen.Tap("DiscardBtn"), 5f));
				Assert.True(game.RunUntil(() => game.InLobby, 30f), game.Screen);
			}
			finally
			{
				TouchScreen.Release();
				ServerData.MatchSeconds = 90;
				ServerData.StartFood = 10;
				ServerData.BigEaterX = 18f;
			}
			foreach (var task in Account.Tasks.Where(t => before[t.taskId] >= 0 && t.type != DailyTaskType.EAT_FOOD))
			{
				Assert.Equal(Math.Min(task.maxProgress, before[task.taskId] + 1), task.progress);
				EatMe.Mission.Mission shown = task.period == DailyTaskPeriod.NONE ? MissionService.Instance.GetQuestMisions().Single(q => q.TaskId == task.taskId) : null;
				Assert.True(shown == null || shown.Progress == task.progress);
			}
			Assert.True(TouchScreen.Tap("taskButton"), game.Screen);
			Assert.Contains("\"" + ServerTask(2).progress + "/300\"", game.Screen);
			Assert.True(TouchScreen.Tap("closeMission"));
		}

		// A claim the server refuses (not completed, claimed already, no such task) changes nothing on either side.
		[Fact]
		public void AClaimForATaskNotCompletedOrClaimedAlreadyIsRefused()
		{
			long coins = Account.Coins;
			int bowls = Account.Slots.Count(s => s.state != FishBowlSlotState.EMPTY);
			var open = Account.Tasks.First(t => t.progress >= 0 && t.progress < t.maxProgress);
			int progress = open.progress;
			MissionService.Instance.ClaimDailyTaskReward(open.taskId, open.period);
			MissionService.Instance.ClaimDailyTaskReward(999, DailyTaskPeriod.NONE);
			game.RunUntil(() => false, 0.5f);
			Assert.Equal(progress, open.progress);
			Assert.Contains(open, Account.Tasks);
			if (open.period == DailyTaskPeriod.NONE)
				Assert.Contains(MissionService.Instance.GetQuestMisions(), q => q.TaskId == open.taskId);
			Assert.Equal(bowls, Account.Slots.Count(s => s.state != FishBowlSlotState.EMPTY));
			Assert.Equal(coins, Account.Coins);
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
			Assert.True(TouchScreen.Tap("closeMission"));
		}

		// With the update notice on, the lobby shows the update popup with its coins; its buttons close it. An update
		// done pays its coins once.
		[Fact]
		public void TheUpdateNoticeAndTheUpdateRewardShowTheirCoinsAndClose()
		{
			try
			{
				ServerData.UpdateReward = 100;
				game.Reconnect();
				Assert.True(game.RunUntil(() => PopupController<ControllerPopupUpdate>.Instance.isVisible, 3f));
				Assert.Contains("update and get 100 coins", game.Screen);
				Assert.True(TouchScreen.Tap("laterButton"));
				Assert.False(PopupController<ControllerPopupUpdate>.Instance.isVisible);
				ServerData.UpdateReward = 0;

				if (!Account.UpdateRewardPaid)
				{
					ServerData.UpdateDoneReward = 30;
					long coins = Account.Coins;
					game.Reconnect();
					Assert.True(game.RunUntil(() => PopupController<ControllerPopupUpdate>.Instance.isVisible, 3f));
					Assert.Contains("You got 30 coins", game.Screen);
					Assert.Equal(coins + 30, EatMe.Scripts.GameData.GameDataContainer.PlayerData.coin);
					Assert.True(TouchScreen.Tap("okButton"));
					Assert.False(PopupController<ControllerPopupUpdate>.Instance.isVisible);
					Assert.Equal(coins + 30, Account.Coins);
				}
				game.Reconnect();
				game.RunUntil(() => false, 0.5f);
				Assert.False(PopupController<ControllerPopupUpdate>.Instance.isVisible);
			}
			finally
			{
				ServerData.UpdateReward = ServerData.UpdateDoneReward = 0;
			}
		}

		// Double-coin day switches the play button; a toast shows its text, then goes.
		[Fact]
		public void DoubleCoinDaySwitchesThePlayButtonAndAToastShowsThenGoes()
		{
			try
			{
				ServerData.DoubleCoinDay = true;
				game.Reconnect();
				Assert.True(game.RunUntil(() => game.Screen.Contains("[playButton] \"Play\" \"Double coins!\""), 3f), game.Screen);
			}
			finally
			{
				ServerData.DoubleCoinDay = false;
			}
			game.Reconnect();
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
			Assert.True(game.RunUntil(() => achievements.achievementCategoryList.Count >= Enum.GetValues(typeof(AchievementType)).Length, 2f));
			return achievements;
		}

		// The type's achievement with the fewest steps that is not completed and whose counter is still below its steps.
		static AchievementData NextToComplete(AchievementService achievements, AchievementType type)
		{
			return achievements.achievementCategoryList.First(c => c.type == type).achievementDataList
				.Where(a => !a.isCompleted && PlayerPrefs.GetInt(a.counterPref.ToString()) < a.steps).OrderBy(a => a.steps).First();
		}

		// Once the player is signed in to Play Games and its achievement list has loaded, coins collected in
		// matches reach the next coin achievement's step: the game reports it and the server's reward is counted, once.
		[Fact]
		public void AnAchievementReachingItsStepIsReportedAndRewardedOnce()
		{
			long coins = Account.Coins;
			var received = new System.Collections.Concurrent.ConcurrentQueue<string>();
			game.Server.Output = line => { if (line.Contains("] in  ")) received.Enqueue(line); };
			try
			{
				var achievements = SignedInAchievements();
				AchievementData next = NextToComplete(achievements, AchievementType.CoinCollect);
				int collected = PlayerPrefs.GetInt(next.counterPref.ToString());
				int completed = achievements.achievementsCompletedInGame, earned = achievements.coinsEarnedFromAchievements;
				achievements.UpdateCoinCount(next.steps - collected - 1);
				game.RunUntil(() => false, 0.5f);
				Assert.Equal(completed, achievements.achievementsCompletedInGame);
				achievements.UpdateCoinCount(1);
				Assert.True(game.RunUntil(() => achievements.achievementsCompletedInGame == completed + 1, 3f));
				Assert.Equal(earned + ServerData.AchievementCoins, achievements.coinsEarnedFromAchievements);
				Assert.Contains(next.enumId, Account.RewardedAchievements);
				Assert.Equal(coins + ServerData.AchievementCoins, Account.Coins);
				Assert.Single(received, l => l.Contains("CM_CLIENT_EVENT_WITH_VALUE") && l.Contains("=UNLOCKED_ACHIEVEMENT") && l.Contains("=" + next.enumId));
				Assert.Single(received, l => l.Contains("CM_ACHIEVEMENT_DONE"));
				Assert.True(next.isCompleted);

				achievements.UpdateCoinCount(1);
				game.RunUntil(() => false, 0.5f);
				Assert.Equal(completed + 1, achievements.achievementsCompletedInGame);
			}
			finally
			{
				GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
				game.Server.Output = line => { };
			}
		}

		// A size achievement completes at its size only, once, and only while the player is signed in to Play Games.
		[Fact]
		public void ASizeAchievementCompletesAtItsSizeOnceAndOnlyWhenSignedIn()
		{
			try
			{
				var achievements = SignedInAchievements();
				AchievementData next = NextToComplete(achievements, AchievementType.FishSize);
				int completed = achievements.achievementsCompletedInGame;
				GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
				achievements.UpdateFishSize((short)next.steps);
				game.RunUntil(() => false, 0.5f);
				Assert.Equal(completed, achievements.achievementsCompletedInGame);

				SignedInAchievements();
				achievements.UpdateFishSize((short)(next.steps - 1));
				game.RunUntil(() => false, 0.5f);
				Assert.Equal(completed, achievements.achievementsCompletedInGame);
				achievements.UpdateFishSize((short)next.steps);
				Assert.True(game.RunUntil(() => achievements.achievementsCompletedInGame == completed + 1, 3f));
				Assert.Contains(next.enumId, Account.RewardedAchievements);
				achievements.UpdateFishSize((short)next.steps);
				game.RunUntil(() => false, 0.5f);
				Assert.Equal(completed + 1, achievements.achievementsCompletedInGame);
			}
			finally
			{
				GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
			}
		}
	}
}
