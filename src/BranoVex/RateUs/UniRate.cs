using System;
using BranoVex.Util;
using UnityEngine;

namespace BranoVex.RateUs
{
    public class UniRate : Singleton<UniRate>
    {
        private const string LAST_REMINDED_KEY = "UniRateLastReminded";
        private const int REMIND_PERIOD_DAYS = 1;

        public DateTime lastReminded
        {
            get
            {
                long ticks;
                return long.TryParse(PlayerPrefs.GetString(LAST_REMINDED_KEY, string.Empty), out ticks) ? new DateTime(ticks) : DateTime.MaxValue;
            }
        }

        public bool ShouldPromptForRating()
        {
            return lastReminded == DateTime.MaxValue || (DateTime.Now - lastReminded).TotalDays >= REMIND_PERIOD_DAYS;
        }
    }
}
