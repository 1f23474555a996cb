using System;
using System.Collections.Generic;
using EatMe.Achievement;

namespace BranoVex.Auth.SocialAPI
{
	public interface ISocialService
	{
		bool Authenticated { get; }
		string DefaultPlayerName { get; }
		string UserId { get; }

		event Action<List<FriendData>> OnFriendDataRecieved;

		void Initialize();
		void AttemptToLogin(Action<bool> loginResultCallback);
		void SocialLogout();
		void GetServerAuthToken(Action<string> callback);
		void GetAchievementData();
		void GetFriendDataList();
		void GetCompletedAchievementCount(Action<int> callback);
		void ReportProgress(AchievementData aData, double progress, Action<bool> callback);
		void ShowAchievementsUI();
		void ShowLeaderboard(string leaderboardId);
		void UpdateLeaderboardScore(string leaderboardId, long score);
	}
}
