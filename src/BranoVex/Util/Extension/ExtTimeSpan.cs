/*
 * Formats TimeSpan values as text in two ways. ToString writes the chosen components in the fixed
 * order days, hours, minutes, seconds, each followed by a caller-given separator. GetTimeString
 * derives hours from the total seconds and returns at most two non-zero units.
 */
using System;
using System.Text;

namespace BranoVex.Util.Extension
{
    public static class ExtTimeSpan
    {
        public static string ToString(this TimeSpan timeSpan, EnumTimeSpan options, params string[] separators)
        {
            int separatorIndex = 0;
            StringBuilder time = new StringBuilder();

            // Each value gets the separator at the current index, which advances until the last
            // separator and then reuses it; with separators "d ", "h ", "m" and days, hours and
            // minutes chosen, 1 day 2 hours 3 minutes gives "1d 2h 3m".
            Action<int> appendValue = (value) =>
            {
                time.AppendFormat("{0}{1}", value, separators[separatorIndex]);
                if (separatorIndex < separators.Length - 1)
                    separatorIndex++;
            };

            if((options & EnumTimeSpan.DAYS) == EnumTimeSpan.DAYS)
            {
                // Negative components, which come from a negative span, are clamped to zero.
                appendValue( Math.Max( 0, timeSpan.Days ) );
            }

            if ((options & EnumTimeSpan.HOURS) == EnumTimeSpan.HOURS)
            {
                appendValue( Math.Max( 0, timeSpan.Hours) );
            }

            if ((options & EnumTimeSpan.MINUTES) == EnumTimeSpan.MINUTES)
            {
                appendValue( Math.Max(0, timeSpan.Minutes ) );
            }

            if ((options & EnumTimeSpan.SECONDS) == EnumTimeSpan.SECONDS)
            {
                appendValue( Math.Max(0, timeSpan.Seconds ));
            }
            return time.ToString();
        }

        /// <summary>
        /// Returns a string representation of one of the forms:
        /// 2h 3mins, 2h 5s, 2h,
        /// 3mins 5s, 3mins,
        /// 5s
        /// </summary>
        /// <returns></returns>
        public static string GetTimeString(this TimeSpan timeSpan)
        {
            // We use a float for these as we need numbers > 60 which we where the timeSpan
            // is already split into hours, minutes and seconds in its internal state
            float totalSeconds = ( int )timeSpan.TotalSeconds;
            // Hours are not capped at 24: 93784 seconds gives 26 hours, 3 minutes and 4 seconds,
            // returned as "26h 3mins".
            var hours = UnityEngine.Mathf.FloorToInt( totalSeconds / 60f / 60f);
            var minutes = UnityEngine.Mathf.FloorToInt( totalSeconds / 60f % 60);
            var seconds = UnityEngine.Mathf.FloorToInt( totalSeconds % 60);

            // Seconds show beside hours only when minutes are zero, and a zero span falls through
            // to "0s".
            if (hours > 0)
            {
                if (minutes > 0)
                    return string.Format( "{0}h {1}mins", hours, minutes);
                if (seconds > 0)
                    return string.Format( "{0}h {1}s", hours, seconds);
                return string.Format( "{0}h", hours);
            }

            if( minutes > 0)
            {
                if (seconds > 0)
                    return string.Format( "{0}mins {1}s", minutes, seconds);
                return string.Format( "{0}mins", minutes);
            }

            return string.Format( "{0}s", seconds);
        }
    }
}
