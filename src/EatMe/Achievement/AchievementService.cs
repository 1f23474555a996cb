/*
 * Tracks gameplay counters for achievements and passes progress to one achievement category per
 * achievement type. OnReceivingAchievmentData stores the platform's achievement list and starts a
 * coroutine. The coroutine parses the "AchievementData" text resource into AchievementData rows
 * and groups them into categories by type. It then raises local counters to match the platform's
 * progress and reveals hidden achievements. The Update methods add to PlayerPrefs counters keyed
 * by enum names and report to the matching category, skipping the report while no categories are
 * loaded. Reward packets add up coins and completions until ResetCounters clears them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EatMe.Config;
using EatMe.Scripts.Util;
using Calleza.Enums;
using Calleza.Packets;
using BranoVex.Auth;
using BranoVex.Network;
using BranoVex.Network.Packets;
using BranoVex.Util;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Debug = UnityEngine.Debug;

namespace EatMe.Achievement
{
    public class AchievementService : MonoSingleton<AchievementService>
    {
        /// <summary>
        /// Member names are used as PlayerPrefs keys through ToString and are parsed from the
        /// resource's counter column, so renaming a member orphans its stored value and breaks
        /// parsing of rows that use the old name.
        /// </summary>
        public enum AchievementPrefs
        {
            LAY_EGG_COUNT,
            EAT_FISH_COUNT,

            LBOARD_TOP_5_COUNT,
            LBOARD_TOP_COUNT,
            LBOARD_TOP2_CONT_COUNT,

            GAME_PLAY_CUNT,
            BOMB_TRAPPED_COUNT,

            EAT_EGG_COUNT,

            COLLECT_COIN_COUNT,
            COINS_10_COUNT,

            COLLECT_FISH_COUNT,

            FISH_SIZE_500,
            FISH_SIZE_1500,
            FISH_SIZE_4000,

            SPLIT_SIZE_2,
            SPLIT_SIZE_6,
            NONE
        }

        [Serializable]
        public class AchievementConfig
        {
            public string FishSize500;
            public string FishSize1500;
            public string FishSize4000;
            public string SplitCount2;
            public string SplitCount6;
            public string LayEgg1;
            public string LayEgg100;
            public string LayEgg1000;
            public string EatFish1;
            public string EatFish100;
            public string EatFish1000;
            public string LBoardTop5FirstTime;
            public string LBoardTopPos10Time;
            public string LBoardTop2Cont5Time;
            public string GamePlay10;
            public string GamePlay100;
            public string GamePlay1000;
            public string BombTrap5;
            public string BombTrap100;
            public string EatEgg10;
            public string EatEgg1000;
            public string CollectCoin100;
            public string CollectCoin3000;
            public string CollectCoin10000;
            public string CollectFish8;
            public string CollectFish15;
        }

        public string AchievementsUrl;

        
        /// <summary>
        /// Filled only after the data resource loads, so every report path checks
        /// CategoryListIsNull first.
        /// </summary>
        public List<AchievementCategory> achievementCategoryList = new List<AchievementCategory>();
        private List<AchievementData> achievementDataList = new List<AchievementData>();
        private List<IAchievement> iAchievementList = new List<IAchievement>();

        [NonSerialized] public int splitCount = 0;
        [NonSerialized] public int layEggCount = 0;
        [NonSerialized] public int gamePlayCount = 0;
        [NonSerialized] public int bombTrappCount = 0;
        /// <summary>
        /// These two are added to by reward packets and cleared by ResetCounters; gamePlayCount is
        /// not reset there but is overwritten by each UpdateGamePlayCount.
        /// </summary>
        [NonSerialized] public int achievementsCompletedInGame = 0;
        [NonSerialized] public int coinsEarnedFromAchievements = 0;

        /// <summary>
        /// Starts with a no-op handler so it can be invoked with no null check, even when nothing
        /// has subscribed.
        /// </summary>
        public event Action<int> ActionOnAchievementCompleted = a => { };

        public bool isLoggedIn => MonoSingleton<LoginService>.Instance.IsLoggedInToSocialService;

        private void Start()
        {
            // Registers this instance for packet dispatch; OnReceivedAchievementRewardData is the
            // method marked as a packet listener.
            Server.INSTANCE.RegisterPacketListeners(this);
        }

        /// <summary>
        /// If the user is not authenticated, this starts a login and subscribes itself to the
        /// connection event so it runs again afterwards; on that second run it shows the
        /// achievements and unsubscribes, so it does not fire on later connections.
        /// </summary>
        public void ShowAchievements()
        {
            if(Social.localUser.authenticated)
            {
                MonoSingleton<LoginService>.Instance.ShowAchievements();
                MonoSingleton<LoginService>.Instance.OnConnectedToSocialNetwork -= ShowAchievements;
            }
            else
            {
                MonoSingleton<LoginService>.Instance.LoginToSocialPlatform();
                MonoSingleton<LoginService>.Instance.OnConnectedToSocialNetwork += ShowAchievements;
            }
        }

        /// <summary>
        /// True when the list is null or empty, meaning the data has not loaded yet.
        /// </summary>
        private bool CategoryListIsNull => achievementCategoryList == null || achievementCategoryList.Count == 0;

        #region UpdateAchievementState

        public void UpdateAchievements(SM_GAME_OVER gameOver)
        {
            // The game-over packet carries the server's total games played, which
            // UpdateGamePlayCount turns into a delta.
            UpdateGamePlayCount(gameOver.gamesPlayed);
            
            // LEADERBOARD_DATA_TOP2 is set by UpdateLeaderBoardPos when a position of 1 or 2 is
            // reported and cleared by ResetCounters; when it is still false here, the top-two
            // streak counter is reset to zero.
            if (!bool.Parse(MonoSingleton<ConfigService>.Instance
                .GetPlayerPref(ConfigNames.LEADERBOARD_DATA_TOP2, false)))
            {
                PlayerPrefs.SetInt(AchievementPrefs.LBOARD_TOP2_CONT_COUNT.ToString(), 0);
            }
        }

        /// <summary>
        /// Fish size and split count keep no PlayerPrefs counter; the raw value goes straight to
        /// the category.
        /// </summary>
        public void UpdateFishSize(short size)
        {
            if (CategoryListIsNull) return;
            // First throws if categories are loaded but none has this type.
            achievementCategoryList.First(x => x.type == AchievementType.FishSize).ReportAchievement(size);
        }

        public void UpdateSplitCount(int count)
        {
            if (CategoryListIsNull) return;
            achievementCategoryList.First(x => x.type == AchievementType.Split).ReportAchievement(count);
        }

        
        
        public void UpdateLayEggCount(int count)
        {
            var pref = AchievementPrefs.LAY_EGG_COUNT;
            IncreamentPrefValueBy(pref, count);

            if (CategoryListIsNull) return;
            achievementCategoryList.First(x => x.type == AchievementType.LayEgg).ReportAchievement(count);
        }
        
        public void UpdateEatFishCount(int kill)
        {
            var pref = AchievementPrefs.EAT_FISH_COUNT;
            IncreamentPrefValueBy(pref, kill);
            
            if (CategoryListIsNull) return;
            achievementCategoryList.First(x => x.type == AchievementType.EatFish).ReportAchievement(kill);
        }
        
        /// <summary>
        /// Every position of 5 or better adds to the top-five counter. Position 1 and positions of
        /// 2 or better each add at most once until ResetCounters clears their flags. The category
        /// always receives 1, whatever the position.
        /// </summary>
        public void UpdateLeaderBoardPos(int pos)
        {
            if (pos <= 5)
            {
                IncreamentPrefValueBy(AchievementPrefs.LBOARD_TOP_5_COUNT, 1);
            }

            if (pos == 1 && 
                !bool.Parse(MonoSingleton<ConfigService>.Instance.GetPlayerPref(ConfigNames.LEADERBOARD_DATA_TOP, false)))
            {
                IncreamentPrefValueBy(AchievementPrefs.LBOARD_TOP_COUNT, 1);
                MonoSingleton<ConfigService>.Instance.SetPlayerPref(ConfigNames.LEADERBOARD_DATA_TOP, true);
            }

            if (!bool.Parse(MonoSingleton<ConfigService>.Instance.GetPlayerPref(ConfigNames.LEADERBOARD_DATA_TOP2, false))
                && pos <= 2)
            {
                IncreamentPrefValueBy(AchievementPrefs.LBOARD_TOP2_CONT_COUNT, 1);
                MonoSingleton<ConfigService>.Instance.SetPlayerPref(ConfigNames.LEADERBOARD_DATA_TOP2, true);
            }

            if (CategoryListIsNull) return;
            achievementCategoryList.First(x => x.type == AchievementType.LeaderBoardPos).ReportAchievement(1);
        }
        
        public void UpdateGamePlayCount(int count)
        {
            var pref = AchievementPrefs.GAME_PLAY_CUNT;
            // Stores the server total and reports only the difference. For example, with 10 stored
            // and 12 received, 2 is reported and 12 is stored. The first call, with nothing
            // stored, reports the whole total.
            this.gamePlayCount = count - GetPrefsValue(pref);
            IncreamentPrefValueBy(pref, gamePlayCount);
            BranoVex.Util.Debug.Log("[Achievement] gamePlayCount : " + gamePlayCount);
            
            if (CategoryListIsNull) return;
            achievementCategoryList.First(x => x.type == AchievementType.GamePlay).ReportAchievement(this.gamePlayCount);
        }
        
        public void UpdateBombTrappCount(int count)
        {
            var pref = AchievementPrefs.BOMB_TRAPPED_COUNT;
            IncreamentPrefValueBy(pref, count);

            if (CategoryListIsNull) return;
            achievementCategoryList.First(x => x.type == AchievementType.BombTrap).ReportAchievement(count);
        }
        
        public void UpdateEatEggCount(int count)
        {
            var pref = AchievementPrefs.EAT_EGG_COUNT;
            IncreamentPrefValueBy(pref, count);

            if (CategoryListIsNull) return;
            achievementCategoryList.First(x => x.type == AchievementType.EatEgg).ReportAchievement(count);
        }
        
        public void UpdateCoinCount(int count)
        {
            var pref = AchievementPrefs.COLLECT_COIN_COUNT;
            IncreamentPrefValueBy(pref, count);

            if (CategoryListIsNull) return;
            achievementCategoryList.First(x => x.type == AchievementType.CoinCollect).ReportAchievement(count);
        }
        
        public void UpdatedCollectedFishCount(int count)
        {
            // Zero and negative counts are ignored before any report.
            if (count <= 0) return;
            
            if (CategoryListIsNull) return;
            achievementCategoryList.First(x => x.type == AchievementType.FishCollect).ReportAchievement(count);
        }
        
        /// <summary>
        /// Read-modify-write of the PlayerPrefs integer named after the enum member, for example
        /// key "LAY_EGG_COUNT"; a missing key counts as 0.
        /// </summary>
        private void IncreamentPrefValueBy(AchievementPrefs pref, int value)
        {
            var count = PlayerPrefs.GetInt(pref.ToString(), 0);
            PlayerPrefs.SetInt(pref.ToString(), count + value);
        }
        
        private int GetPrefsValue(AchievementPrefs pref)
        {
            return PlayerPrefs.GetInt(pref.ToString(), 0);
        }

        #endregion

        /// <summary>
        /// Clears both leaderboard flags, so the next UpdateAchievements resets the top-two streak
        /// unless a top-two position is reported first.
        /// </summary>
        public void ResetCounters() {
            splitCount = 0;
            layEggCount = 0;
            bombTrappCount = 0;
            achievementsCompletedInGame = 0;
            coinsEarnedFromAchievements = 0;
            MonoSingleton<ConfigService>.Instance.SetPlayerPref(ConfigNames.LEADERBOARD_DATA_TOP, false);
            MonoSingleton<ConfigService>.Instance.SetPlayerPref(ConfigNames.LEADERBOARD_DATA_TOP2, false);
        }

        #region ReceivePacket

        [PacketListener]
        private void OnReceivedAchievementRewardData(SM_ACHIEVEMENT_REWARD packet)
        {
            // Each reward entry adds its coins and counts as one completed achievement.
            foreach (var reward in packet.rewards)
            {
                BranoVex.Util.Debug.Log("#[Achievement] Coins : " + reward.chipsReward + " Rewarded for : " + reward.id);
                coinsEarnedFromAchievements += reward.chipsReward;
                achievementsCompletedInGame ++;
            }
        }

        #endregion
        
        #region Load Achievement Data

        /// <summary>
        /// Reads the comma-separated rows of the resource in this column order: id, type, counter
        /// pref, Google Play id, iOS id, Facebook id, steps, incremental flag.
        /// </summary>
        private IEnumerator LoadAchievementDataFromResource()
        {
            ResourceRequest request = Resources.LoadAsync("AchievementData");

            yield return request;

            TextAsset textAsset = request.asset as TextAsset;
            var textValue = textAsset.text;
            var perAchievement = textValue.Split('\n');

            var categoryTypeList = new List<AchievementType>();
            var distictCategoryTypeList = new List<AchievementType>();
            var thisachievementDataList = new List<AchievementData>();
            var achievementCat = new AchievementCategory();

            // Starts at index 1 to skip the header row; blank lines, such as one after a trailing
            // newline, are skipped.
            for (int i = 1; i < perAchievement.Length; i++)
            {
                var singleLine = perAchievement[i];
                if (string.IsNullOrEmpty(singleLine))
                {
                    continue;
                }

                var achievementValues = singleLine.Split(',');
                
                var idenum = achievementValues[0];
                var typeenum = achievementValues[1];
                var counterPrefs = achievementValues[2];
                var googlePlayId = achievementValues[3];
                var iosId = achievementValues[4];
                var facebookId = achievementValues[5];
                var steps = achievementValues[6];
                var incremental = achievementValues[7];
                
                // Enum.Parse, int.Parse and bool.Parse throw on any value that does not match,
                // which stops the coroutine.
                var achievementType = (AchievementType)Enum.Parse(typeof(AchievementType), typeenum);
                categoryTypeList.Add(achievementType);

                var achievementData = new AchievementData
                {
                    enumId = (AchievementID)Enum.Parse(typeof(AchievementID), idenum),
                    type = achievementType,
                    counterPref = (AchievementPrefs) Enum.Parse(typeof(AchievementPrefs), counterPrefs),
                    googleId = googlePlayId,
                    iosId = iosId,
                    fbId = facebookId,
                    steps = int.Parse(steps),
                    isIncremental = bool.Parse(incremental),
                    iData = GetIAchievementForAchievement(Application.platform == RuntimePlatform.Android ? googlePlayId : iosId)
                };
                
                achievementData.OnComplete += achievementCat.OnAchievementCompleted;
                achievementDataList.Add(achievementData);
            }
            
            // Distinct keeps the order in which each type first appears, so categories are added
            // in resource order.
            distictCategoryTypeList = categoryTypeList.Distinct().ToList();
            
            foreach (var type in distictCategoryTypeList)
            {
                thisachievementDataList = achievementDataList.Where(x => x.type == type).ToList();               
                achievementCat = new AchievementCategory
                {
                    type = type,
                    achievementDataList = thisachievementDataList
                };
                
                achievementCategoryList.Add(achievementCat);
            }
            
            // Counters are seeded before hidden achievements are revealed, after all categories
            // exist.
            SetPrefsToVal(achievementDataList);
            RevealHiddenAchievements();
        }

        /// <summary>
        /// Loading starts only once the platform achievement list arrives, so iData links can be
        /// resolved during parsing.
        /// </summary>
        public void OnReceivingAchievmentData(List<IAchievement> aList)
        {
            iAchievementList = aList;
            StartCoroutine(LoadAchievementDataFromResource());
        }

        private IAchievement GetIAchievementForAchievement(string id)
        {
            IAchievement ach = null; 
            // Returns null straight away when no platform achievements were received.
            if (iAchievementList.Count == 0) return ach;
            ach = iAchievementList.FirstOrDefault(x => x.id == id);
            return ach;
        }

        /// <summary>
        /// Only the fish-size and split categories are revealed; both must exist once any category
        /// is loaded.
        /// </summary>
        public void RevealHiddenAchievements()
        {
            if (CategoryListIsNull) return;
            achievementCategoryList.First(x => x.type == AchievementType.FishSize).RevealHiddenAchievements();
            achievementCategoryList.First(x => x.type == AchievementType.Split).RevealHiddenAchievements();
        }

        /// <summary>
        /// For incremental achievements, raises the local counter to the platform's progress but
        /// never lowers it. For example, 50 percent of 100 steps gives 50, so a stored 30 becomes
        /// 50 and a stored 70 stays.
        /// </summary>
        private void SetPrefsToVal(List<AchievementData> aDataList)
        {
            foreach (var a in aDataList)
            {
                if (a.iData != null && a.isIncremental)
                {
                    var preVal = (int) (a.iData.percentCompleted / 100.0 * a.steps);
                    var curVal = PlayerPrefs.GetInt(a.counterPref.ToString(), 0);
                    if (curVal < preVal) PlayerPrefs.SetInt(a.counterPref.ToString(), preVal);
                }
            }
        }

        #endregion
       
    }
}
