/*
 * Shared base for social services: subclasses supply sign-in, auth codes, leaderboards and
 * achievements, while this class loads friends and achievement lists through Unity's Social API.
 * Friends are kept in one list that persists across loads, and GetFriendDataList hands the result
 * back through OnFriendDataRecieved; achievement lists go straight to AchievementService.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EatMe.Achievement;
using EatMe.Scripts.Util;
using BranoVex.Util;
using BranoVex.Util.TaskManager;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Debug = BranoVex.Util.Debug;

namespace BranoVex.Auth.SocialAPI
{
    public abstract class SocialService : MonoBehaviour, ISocialService
    {
        public abstract bool Authenticated { get; }
        public abstract string DefaultPlayerName { get; }
        public virtual string DefaultPlayerEmail { get { return string.Empty; } }
        public abstract string UserId { get; }

		/// <summary>
		/// Reused across loads: entries are updated or appended, never removed, and the same list
		/// instance is passed to every OnFriendDataRecieved listener.
		/// </summary>
		private List<FriendData> myFriendsList = new List<FriendData> ();
		private List<IAchievement> iAchievementList =new List<IAchievement> ();

		public event Action<List<FriendData>> OnFriendDataRecieved;

        public void GetFriendDataList()
        {
			if (Authenticated)
			{
				LoadSocialFriends ();
			}
        }

        public abstract void AttemptToLogin(Action<bool> loginResultCallback);
        public abstract void SocialLogout();
        public abstract  void GetServerAuthToken(Action<string> callback);
        public abstract void Initialize();
        public abstract void UpdateLeaderboardScore(string leaderboardId, long score);
        public abstract void ShowLeaderboard(string leaderboardId);
		public abstract void GetCompletedAchievementCount(Action<int> callback);
		public abstract void ReportProgress(AchievementData aData, double progress, Action<bool> callback);
		public abstract void ShowAchievementsUI();

		/// <summary>
		/// Each friend is matched to an existing entry by SocialNetworkId; a miss appends a new
		/// FriendData, and either way the entry is then refreshed from the friend's data. A failed
		/// load leaves the list as it was and raises no event.
		/// </summary>
		private void LoadSocialFriends()
		{
				Social.localUser.LoadFriends((status) =>
					{
					Debug.Log("#PWF Social :: LoadSocialFriends(): " + status);
					if (status)
					{
						Debug.Log("#PWF Social :: LoadSocialFriends(): Social.localUser.friends count :: " + Social.localUser.friends.Length);
						foreach (var friend in Social.localUser.friends)
						{
							FriendData localFriend = myFriendsList.FirstOrDefault(f => f.SocialNetworkId == friend.id);
							if (localFriend == null)
							{
								localFriend = new FriendData();
								myFriendsList.Add(localFriend);
							}

							localFriend.UpdateSocialFriendData(friend);

							Debug.Log ("#PWF My Friend: " + friend.userName + " id: " + friend.id);
						}

						// The event is raised from a task queued on UnityTaskManager rather than
						// directly inside the LoadFriends callback.
						MonoSingleton<UnityTaskManager>.Instance.AddTask(() =>
						{
							OnFriendDataRecieved(myFriendsList);
						});
					}
				});
		}

		public void GetAchievementData()
		{
			Social.LoadAchievements(achievements =>
				{
					// An empty result is not forwarded to AchievementService.
					if (achievements.Length > 0)
					{

						MonoSingleton<AchievementService>.Instance.OnReceivingAchievmentData(achievements.ToList());
					}
				});
		}

        /// <summary>
        /// Thrown by subclasses when an operation that needs a signed-in user is called without
        /// one; AlreadyAuthenticatedException covers the opposite case.
        /// </summary>
        protected class NotAuthenticatedException : Exception {
            public NotAuthenticatedException()
            {
                
            }
        }

        protected class AlreadyAuthenticatedException : Exception
        {
            public AlreadyAuthenticatedException()
            {
                
            }
        }
    }
}
