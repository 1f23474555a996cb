// Stand-in for the Google Play Games plug-in: PlayGamesPlatform, the Social platform once Activate is called.
// Sign-in succeeds for one local player with no friends; the server auth code is a local token; reported
// achievement progress is kept in memory (scores are accepted, not kept); the UIs show nothing. The game's achievements
// are those its console defines: here the googleId and steps columns of the game's Resources/AchievementData table.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		static PlayGamesPlatform instance;

		readonly PlayGamesLocalUser user = new PlayGamesLocalUser();
		readonly Dictionary<string, Achievement> achievements = new Dictionary<string, Achievement>();

		public static bool DebugLogEnabled { get; set; }
		public static PlayGamesPlatform Instance => instance ?? (instance = new PlayGamesPlatform());

		public ILocalUser localUser => user;

		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			instance = new PlayGamesPlatform();
		}

		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		public void SignOut()
		{
			user.authenticated = false;
		}

		public void GetServerAuthCode(Action<CommonStatusCodes, string> callback)
		{
			if (user.authenticated)
				callback(CommonStatusCodes.Success, "local-auth-code-" + user.id);
			else
				callback(CommonStatusCodes.SignInRequired, null);
		}

		public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
		{
			bool ok = user.authenticated && !string.IsNullOrEmpty(achievementID);
			if (ok && GameAchievements().TryGetValue(achievementID, out Achievement a) && a.totalSteps > 0)
				a.percentCompleted = Math.Min(100.0, a.percentCompleted + steps * 100.0 / a.totalSteps);
			callback?.Invoke(ok);
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			bool ok = user.authenticated && !string.IsNullOrEmpty(achievementID);
			if (ok)
			{
				if (!GameAchievements().TryGetValue(achievementID, out Achievement a))
					achievements[achievementID] = a = new Achievement { id = achievementID };
				a.percentCompleted = Math.Max(a.percentCompleted, progress);
			}
			callback?.Invoke(ok);
		}

		public void LoadAchievements(Action<IAchievement[]> callback)
		{
			callback?.Invoke(user.authenticated ? new List<IAchievement>(GameAchievements().Values).ToArray() : new IAchievement[0]);
		}

		Dictionary<string, Achievement> GameAchievements()
		{
			var table = achievements.Count == 0 ? Resources.Load<TextAsset>("AchievementData") : null;
			string[] lines = table != null ? table.text.Split('\n') : new string[0];
			int id = lines.Length > 0 ? Array.IndexOf(lines[0].Trim().Split(','), "googleId") : -1, steps = id >= 0 ? Array.IndexOf(lines[0].Trim().Split(','), "steps") : -1;
			for (int i = 1; id >= 0 && i < lines.Length; i++)
			{
				string[] row = lines[i].Trim().Split(',');
				if (row.Length > Math.Max(id, steps) && row[id].Length > 0)
					achievements[row[id]] = new Achievement { id = row[id], totalSteps = steps >= 0 && int.TryParse(row[steps], out int n) ? n : 0 };
			}
			return achievements;
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			callback?.Invoke(user.authenticated && !string.IsNullOrEmpty(board));
		}

		public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
		{
			callback?.Invoke(Array.IndexOf(userIDs ?? new string[0], user.id) >= 0 ? new IUserProfile[] { user } : new IUserProfile[0]);
		}

		public void ShowAchievementsUI() { }
		public void ShowLeaderboardUI(string leaderboardId) { }

		class Achievement : IAchievement
		{
			public string id { get; set; }
			public int totalSteps;
			public double percentCompleted { get; set; }
			public bool completed => percentCompleted >= 100.0;
			public bool hidden => false;
		}
	}
}
