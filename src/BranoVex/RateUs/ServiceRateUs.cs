/*
 * Decides whether to ask the player for a store rating, and opens the Google Play page when they
 * accept. UpdateGamesPlayedToday keeps a per-day game count in PlayerPrefs and loads it into
 * memory. ShouldShowRateUs combines that count with the score, the average ping, a one-day
 * reminder gap and UniRate's own check, so the count must be updated before the check is made.
 */
using System;
using EatMe.Analytics;
using EatMe.PingPong;
using EatMe.Scripts.Util;
using Calleza.Enums;
using BranoVex.Util;
using UnityEngine;

namespace BranoVex.RateUs
{
    public class ServiceRateUs : Singleton<ServiceRateUs>
    {
        private const float minScore = 50;
        private const int daysInterval = 1;
        private const int gamesPlayedOneDay = 3;
        private const int maxAvgPingMs = 150;

        private const string GOOGLE_PLAY_URL = "https://play.google.com/store/apps/details?id=com.callezagames.eatme.io";
        private const string APPS_STORE_URL = "https://itunes.apple.com/ca/app/eatme.io/id1033781064?mt=8";

        private int gamesPlayedToday;

        public void RateUs()
        {
            OpenRatePage();

            AnalyticsService.Instance.SendEvent(AnalyticEvent.CLICK_REVIEW_APP);
        }

        public bool ShouldShowRateUs(float score)
        {
            return ShouldShow(score) && UniRate.Instance.ShouldPromptForRating();
        }

        public void UpdateGamesPlayedToday()
        {
            int dayOfYear = System.DateTime.Now.DayOfYear;
            // A missing key reads as 0 and DayOfYear is 1 to 366, so the first call always starts
            // a fresh count.
            if(dayOfYear == PlayerPrefs.GetInt("rateus_gamesPlayedTodayDay"))
            {
                gamesPlayedToday = PlayerPrefs.GetInt("rateus_gamesPlayedToday");
            }
            else
            {
                gamesPlayedToday = 0;
            }
            gamesPlayedToday++;
            PlayerPrefs.SetInt("rateus_gamesPlayedToday", gamesPlayedToday);
            PlayerPrefs.SetInt("rateus_gamesPlayedTodayDay", dayOfYear);
            PlayerPrefs.Save();
        }

        private bool ShouldShow(float score)
        {
            // A lastReminded of MaxValue counts as never reminded. Otherwise Days counts whole
            // elapsed days, so a reminder 23 hours ago gives 0 and blocks the prompt.
            return score >= minScore && gamesPlayedToday >= gamesPlayedOneDay && MonoSingleton<PingPongService>.Instance.AvgPingMs <= maxAvgPingMs
                   && (UniRate.Instance.lastReminded == System.DateTime.MaxValue || (DateTime.Now - UniRate.Instance.lastReminded).Days >= daysInterval);
        }

        private void OpenRatePage()
        {
            Application.OpenURL(GOOGLE_PLAY_URL);
        }
    }
}
