// Stand-in for the Unity engine: UnityEngine.SocialPlatforms and UnityEngine.Social. The default platform is local:
// its one player signs in at once and has no friends; reported achievement progress is kept in memory.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
		Texture2D image { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		void Authenticate(Action<bool> callback);
		void LoadFriends(Action<bool> callback);
		IUserProfile[] friends { get; }
		bool authenticated { get; }
	}

	public interface IAchievement
	{
		string id { get; set; }
		double percentCompleted { get; set; }
		bool completed { get; }
		bool hidden { get; }
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback);
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void LoadAchievements(Action<IAchievement[]> callback);
		void ReportScore(long score, string board, Action<bool> callback);
		void ShowAchievementsUI();
	}

	public class Local : ISocialPlatform
	{
		class User : ILocalUser
		{
			public string userName => "LocalPlayer";
			public string id => "1";
			public Texture2D image => null;
			public IUserProfile[] friends => new IUserProfile[0];
			public bool authenticated { get; set; }
			public void Authenticate(Action<bool> callback) { authenticated = true; callback?.Invoke(true); }
			public void LoadFriends(Action<bool> callback) { callback?.Invoke(authenticated); }
		}

		class Achievement : IAchievement
		{
			public string id { get; set; }
			public double percentCompleted { get; set; }
			public bool completed => percentCompleted >= 100.0;
			public bool hidden => false;
		}

		readonly User user = new User();
		readonly Dictionary<string, Achievement> achievements = new Dictionary<string, Achievement>();

		public ILocalUser localUser => user;

		public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
			=> callback?.Invoke(Array.IndexOf(userIDs ?? new string[0], user.id) >= 0 ? new IUserProfile[] { user } : new IUserProfile[0]);

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (!user.authenticated || string.IsNullOrEmpty(achievementID)) { callback?.Invoke(false); return; }
			if (!achievements.TryGetValue(achievementID, out Achievement a))
				achievements[achievementID] = a = new Achievement { id = achievementID };
			a.percentCompleted = Math.Max(a.percentCompleted, progress);
			callback?.Invoke(true);
		}

		public void LoadAchievements(Action<IAchievement[]> callback)
			=> callback?.Invoke(user.authenticated ? new List<IAchievement>(achievements.Values).ToArray() : new IAchievement[0]);

		public void ReportScore(long score, string board, Action<bool> callback) => callback?.Invoke(user.authenticated && !string.IsNullOrEmpty(board));

		public void ShowAchievementsUI() { }
	}
}

namespace UnityEngine
{
	public static class Social
	{
		static ISocialPlatform active;

		// The platform Social's calls go to: the local one unless a plug-in (e.g. Google Play Games) sets its own.
		public static ISocialPlatform Active
		{
			get { return active ?? (active = new Local()); }
			set { active = value; }
		}

		public static ILocalUser localUser => Active.localUser;
		public static void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback) => Active.LoadUsers(userIDs, callback);
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => Active.ReportProgress(achievementID, progress, callback);
		public static void LoadAchievements(Action<IAchievement[]> callback) => Active.LoadAchievements(callback);
		public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
		public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
	}
}
