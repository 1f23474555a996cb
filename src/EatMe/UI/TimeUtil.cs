using UnityEngine;

namespace EatMe.UI
{
    public static class TimeUtil
    {
        // "1h 05m 09s", "05m 09s" or "09s".
        public static string GetHMSTimeStringBySec(float sec)
        {
            int total = Mathf.Max(0, Mathf.CeilToInt(sec));
            int hours = total / 3600;
            int minutes = total / 60 % 60;
            int seconds = total % 60;

            if (hours > 0)
                return string.Format("{0}h {1:00}m {2:00}s", hours, minutes, seconds);
            if (minutes > 0)
                return string.Format("{0:00}m {1:00}s", minutes, seconds);
            return string.Format("{0:00}s", seconds);
        }

        // The two largest units: "2d 03h", "3h 04m", "4m 05s" or "5s".
        public static string GetDHMSTimeString(int sec)
        {
            int total = Mathf.Max(0, sec);
            int days = total / 86400;
            int hours = total / 3600 % 24;
            int minutes = total / 60 % 60;
            int seconds = total % 60;

            if (days > 0)
                return string.Format("{0}d {1:00}h", days, hours);
            if (hours > 0)
                return string.Format("{0}h {1:00}m", hours, minutes);
            if (minutes > 0)
                return string.Format("{0}m {1:00}s", minutes, seconds);
            return string.Format("{0}s", seconds);
        }
    }
}
