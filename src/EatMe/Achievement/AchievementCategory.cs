using EatMe.Scripts.Util;
using BranoVex.Auth;
using BranoVex.Network;
using BranoVex.Util;
using System;
using System.Collections.Generic;
using Facebook.Unity;
using Calleza.Enums;
using Calleza.Packets;
using EatMe.Analytics;

namespace EatMe.Achievement
{
	public class AchievementCategory
	{
		public AchievementType type;
		public List<AchievementData> achievementDataList;

		public void ReportAchievement(int progress)
		{
			foreach (AchievementData aData in achievementDataList)
			{
				if (!aData.isCompleted)
				{
                    if (aData.isIncremental)
                    {
                        if (IsPreviousCountLessThanSteps(progress, aData))
                        {
                            Debug.Log("#[Achievement] Report achievement : " + aData.enumId + " Progress : " + progress);
                            ReportProgress(aData, progress);
                        }
                    }
                    else 
                    {
                        if (IsAchievementStepReached(progress, aData))
                        {
                            ReportProgress(aData, 100);
                        }
                    }
                }
			}
		}

        private bool IsPreviousCountLessThanSteps(int progress, AchievementData data)
        {
            int prevProgress = UnityEngine.PlayerPrefs.GetInt(data.counterPref.ToString());

            if (data.iData == null)
                return false;

            if (data.iData.percentCompleted >= prevProgress * 100f / data.steps)
                return false;

            return prevProgress - progress < data.steps;
        }

		private bool IsAchievementStepReached(int progress, AchievementData data)
		{
            if(data.counterPref == AchievementService.AchievementPrefs.NONE)
            return progress >= data.steps;

			int prevProgress = UnityEngine.PlayerPrefs.GetInt(data.counterPref.ToString());
			return prevProgress - progress < data.steps && !(prevProgress < data.steps);
		}

		private void ReportProgress(AchievementData aData, double value)
		{
            if (value < 0)
            {
                value = 0;
            }
            if(aData.isIncremental && value == 0)
                return;

            MonoSingleton<LoginService>.Instance.ReportProgress(aData, value, success =>
            {
                var p = aData.isIncremental ? UnityEngine.PlayerPrefs.GetInt(aData.counterPref.ToString()) / (float)aData.steps
                    : (float)value / 100;

                Debug.Log("#[Achievement] Report response for : " + aData.enumId + " Result : " + success + " Percent : " + p);
                if (p >= 1 && success)
                {
                    aData.OnComplete(aData);
                }
            });
        }

        void ReportServerForReward(AchievementData aData)
        {
            if (aData.IsStepsCompleted())
            {
                Debug.Log("#[Achievement] Reward report to server 2: " + aData.enumId);
                Server.INSTANCE.SendPacket(new CM_ACHIEVEMENT_DONE()
                {
                    achievements = new[] { aData.enumId }
                });
            }
        }

        void ReportAnalytic(string id)
        {
            Debug.Log("[Achievement] Analytics report to server : " + id);
            Singleton<AnalyticsService>.Instance.SendEvent(AnalyticEvent.UNLOCKED_ACHIEVEMENT, id);
        }

        void ReportFacebookAchievement(string id)
        {
            if (FB.IsInitialized && FB.IsLoggedIn)
            {
                var fbData = new Dictionary<string, string>();
                fbData["achievement"] = string.Format(MonoSingleton<AchievementService>.Instance.AchievementsUrl, id);
                FB.API("/me/achievements", HttpMethod.POST, OnFBAchievementPost, fbData);
            }
        }

        void OnFBAchievementPost(IGraphResult result)
        {
            if (result.Error != null)
            {
                Debug.Log("[AchievementService] FB Post error : " + result.Error);
            }
            else
            {
                Debug.Log("[AchievementService] FB Post success : " + result.RawResult);
            }
        }

        public void OnAchievementCompleted(AchievementData aData)
        {
            ReportFacebookAchievement(aData.fbId);
            ReportAnalytic(aData.enumId.ToString());
            ReportServerForReward(aData);
        }

        public void RevealHiddenAchievements()
        {
            foreach (AchievementData data in achievementDataList)
            {
                if (data.iData == null)
                {
                    return;
                }
                if (data.iData.hidden)
                {
                    ReportProgress(data, 0);
                }
            }
        }
    }
}
