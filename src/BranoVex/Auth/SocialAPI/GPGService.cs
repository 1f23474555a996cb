/*
 * Backs the social service with Google Play Games through Unity's Social API. Initialize has to
 * run first: it registers PlayGamesPlatform as the active Social platform, so Social.localUser,
 * Social.ReportScore and the other Social calls go to Play Games. Every operation checks
 * Authenticated; the sign-in related calls throw when the state is wrong, while the others skip
 * the work or, for the achievement count, report -1.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using BranoVex.Util;
using System;
using System.Linq;
using EatMe.Achievement;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Debug = BranoVex.Util.Debug;

namespace BranoVex.Auth.SocialAPI
{
	public class GPGService : SocialService
	{
		public override bool Authenticated { get { return Social.localUser.authenticated; } }
		public override string DefaultPlayerName { get { return (Authenticated ? Social.localUser.userName : string.Empty); } }
		/// <summary>
		/// The cast relies on Social.localUser being the Play Games user, which holds once
		/// Initialize has activated the platform.
		/// </summary>
		public override string DefaultPlayerEmail { get { return (Authenticated ? ((PlayGamesLocalUser)Social.localUser).Email : string.Empty); } }
		public override string UserId { get { return (Authenticated ? Social.localUser.id : string.Empty); } }

		public override void Initialize()
		{
			// Server auth codes are enabled in the client configuration so that GetServerAuthToken
			// can obtain one after sign-in.
			PlayGamesClientConfiguration config =
					new PlayGamesClientConfiguration.Builder()
					.RequestServerAuthCode(false)
					.Build();

			PlayGamesPlatform.InitializeInstance(config);
			// Plugin logging follows the build type: on for debug builds, off for release builds.
			PlayGamesPlatform.DebugLogEnabled = UnityEngine.Debug.isDebugBuild;
			PlayGamesPlatform.Activate();
		}

		/// <summary>
		/// The status from Play Games is ignored and only the code is forwarded, so a failure shows
		/// up as a null or empty code, which LoginService treats as a failed social login.
		/// </summary>
		public override void GetServerAuthToken(Action<string> callback)
		{
			if (Authenticated)
			{
				PlayGamesPlatform.Instance.GetServerAuthCode((status, code) =>
				{
					callback(code);
				});
			}
			else
				throw new NotAuthenticatedException();
		}

		/// <summary>
		/// Unlike SocialLogout, this throws NotAuthenticatedException when nobody is signed in.
		/// </summary>
		public void SignOut()
		{
			if (Authenticated)
				PlayGamesPlatform.Instance.SignOut();
			else
				throw new NotAuthenticatedException();
		}

		/// <summary>
		/// Throws AlreadyAuthenticatedException when already signed in; LoginService checks
		/// Authenticated before calling it.
		/// </summary>
		public override void AttemptToLogin(Action<bool> loginResultCallback)
		{
			if (!Authenticated)
			{
				Social.localUser.Authenticate(loginResultCallback);
			}
			else
				throw new AlreadyAuthenticatedException();
		}

		public override void SocialLogout()
		{
			if (Social.localUser.authenticated)
				PlayGamesPlatform.Instance.SignOut();
		}

		public override void UpdateLeaderboardScore(string leaderboardId, long score)
		{
			if (Authenticated)
			{
				Social.ReportScore(score, leaderboardId, (bool status) =>
				{
					Debug.Log(string.Format("Submitted Leaderboard Score to GPG leaderboard {2}: {0}, success: {1}", score, status, leaderboardId));
				});
			}
		}

		public override void ShowLeaderboard(string leaderboardId)
		{
			Debug.Log("Showing leaderbard: " + Authenticated + "leaderbard: " + leaderboardId);
			if (Authenticated)
			{
				PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderboardId);
			}
		}

		public override void GetCompletedAchievementCount(Action<int> callback)
		{
			if (Authenticated)
			{
				Debug.Log("[GPGService] Getting Completed Achievement Count");
				PlayGamesPlatform.Instance.LoadAchievements(achievements =>
				{
					// With 10 achievements of which 3 are completed, the callback receives 3; the
					// total is only logged.
					var totalAchievements = achievements.Length;
					var completedAchievements = achievements.Count(i => i.completed);
					Debug.Log($"[GPGService] Total achievements : {totalAchievements}");
					Debug.Log($"[GPGService] Completed achievements : {completedAchievements}");
					callback(completedAchievements);
				});
			}
			else
			{
				Debug.Log("[GPGService] Failed to get completed achievement count due to not Authenticated.");
				callback(-1);
			}

		}

		/// <summary>
		/// Standard achievements go through Social.ReportProgress with the value as given;
		/// incremental ones are advanced by steps, with progress cast to int, so 2.9 becomes 2.
		/// When not signed in, callback is not called.
		/// </summary>
		public override void ReportProgress(AchievementData aData, double progress, Action<bool> callback)
		{
			if (Authenticated)
			{
				//Not incremental achievement, need to unlock the achievement first
				if (!aData.isIncremental)
				{
					Social.ReportProgress(aData.googleId, progress, (bool status) =>
					{
						Debug.Log(string.Format("Unlocked Achievement to GPG {2}: {0}, success: {1}", progress, status, aData.googleId));
						callback?.Invoke(status);
					});
				}
				else //Incremental Achievement
				{
					PlayGamesPlatform.Instance.IncrementAchievement(aData.googleId, (int)progress, (bool status) =>
					{
						Debug.Log(string.Format("Incremented Achievement to GPG {2}: {0}, success: {1}", progress, status, aData.googleId));
						callback?.Invoke(status);
					});
				}
			}
		}

		public override void ShowAchievementsUI()
		{
			if(Authenticated)
			{
				Social.ShowAchievementsUI();
			}
		}
	}
}
