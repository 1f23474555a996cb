using EatMe.Scripts.Util;
using System;
using Calleza.Enums;
using UnityEngine.SocialPlatforms;

namespace EatMe.Achievement
{
    public class AchievementData
    {
        public AchievementID enumId;
        public AchievementType type;
        public AchievementService.AchievementPrefs counterPref;

        public string googleId;
        public string iosId;
        public string fbId;
        public int steps;
        public bool isIncremental;

        public IAchievement iData;
        public Action<AchievementData> OnComplete;

        public bool isCompleted {
            get
            {
                if (iData == null)
                {
                    return false;
                }
                return iData.completed;
            }
        }

        public bool IsStepsCompleted()
        {
            if(isIncremental)
            {
                if (UnityEngine.PlayerPrefs.GetInt(counterPref.ToString()) < steps)
                {
                    return false;
                }
            }
            else
            {
                return true;
            }
            return true;
        }
    }
}
