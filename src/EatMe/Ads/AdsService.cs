/*
 * Wraps Unity Ads rewarded video. Start initializes the SDK with a platform-specific game id and
 * attaches the result handler. ShowRewardableVideoAd shows an ad only when one is ready and stores
 * the caller's callback. The handler runs that callback only when the ad finishes.
 */
using System;
using EatMe.Scripts.Util;
using UnityEngine;
using UnityEngine.Advertisements;

namespace EatMe.Ads
{
    public class AdsService : MonoSingleton<AdsService>
    {
        public class RewardableVideoAdNotReadyException : Exception {}
        private const string UNITY_REWARD_VIDEO_AD_ID = "rewardedVideo";

        private readonly string zoneId = string.Empty;
        private readonly ShowOptions videoShowOptions = new ShowOptions();

        private string UnityAdsGameIdIOS = "UNITY_ADS_GAME_ID_IOS";
        private string UnityAdsGameIdAndroid = "UNITY_ADS_GAME_ID_ANDROID";

        /// <summary>
        /// Static and single, so showing another ad before a result arrives replaces the earlier
        /// callback.
        /// </summary>
        private static Action OnVideoWatched;
        
        public bool RewardableVideoAdReady
        {
            get
            {
                try
                {
                    // SDK exceptions are logged and reported as not ready.
                    return Advertisement.isSupported && Advertisement.IsReady(UNITY_REWARD_VIDEO_AD_ID);
                }
                catch (Exception e)
                {
                    Debug.LogError("Error checking if ads are avail for Unity " + e.Message);
                }

                return false;
            }
        }

        void Start()
        {
            if (Advertisement.isSupported)
            {
                Advertisement.Initialize(Toolbox.Util.PlatformHelper.IsIosPlayer() ? UnityAdsGameIdIOS : UnityAdsGameIdAndroid, Debug.isDebugBuild);
            }

            videoShowOptions.resultCallback = OnAdWatchedCallback;
        }

        public void ShowRewardableVideoAd(Action callBack)
        {
            if (RewardableVideoAdReady)
            {
                OnVideoWatched = callBack;
                Advertisement.Show(UNITY_REWARD_VIDEO_AD_ID, videoShowOptions);
            }
            else
            {
                // The callback is not stored here, so it will not run.
                Debug.LogWarning("Rewardable ad not ready! But asked to show ads.");
            }
        }

        // Check if the ad is complete and give reward
        void OnAdWatchedCallback(ShowResult result)
        {
            switch (result)
            {
                case ShowResult.Finished:
                    if (OnVideoWatched != null)
                    {
                        OnVideoWatched();
                    }

                    // Cleared after a finished ad so the reward runs once; other results leave it
                    // set until the next show replaces it.
                    OnVideoWatched = null;
                    break;
                default:
                    Debug.LogWarning("Ad status: " + result);
                    break;
            }
        }
    }
}
