/*
 * Extension methods on long for unit conversion, coarse duration labels and Indian-style amount
 * formatting. Balancify scales values of one lakh or more into crore or lakh with a suffix, and
 * hands smaller values to IndianCommaFormat. That method edits the number format of one shared
 * static hi-IN culture before every call, picking group sizes by magnitude, so the culture holds
 * whatever the latest call set.
 */
using System.Globalization;
using UnityEngine;

namespace BranoVex.Util.Extension
{
    public static class ExtLong
    {
        static CultureInfo inr = new CultureInfo("hi-IN");
        static int[] inrNumberGrouping = new int[] { 3, 2 };
        static int[] shortInrNumberGrouping = new int[] { 3, 1 };

        public static long ConvertSecondsToMs(this long seconds)
        {
            return seconds * 1000;
        }

        public static long ConvertMsToSeconds(this long millliseconds)
        {
            // The division is on longs, so it truncates before rounding: 1999 ms gives 1, not 2.
            return Mathf.RoundToInt(millliseconds / 1000);
        }

        public static string ConvertToBestTime(this long timeDuration)
        {
            string _str = string.Empty;

            // Comparisons are strict and each step divides with truncation: 60 gives "60 sec",
            // 7200 gives "2 hrs", 90000 gives "1 days".
            if (timeDuration > 60)
            {
                timeDuration = timeDuration / 60;
                if (timeDuration > 60)
                {
                    timeDuration = timeDuration / 60;
                    if (timeDuration > 24)
                    {
                        timeDuration = timeDuration / 24;
                        return timeDuration + " days";
                    }
                    else
                    {
                        return timeDuration + " hrs";
                    }
                }
                else
                {
                    return timeDuration + " mins";
                }
            }
            else
            {
                return timeDuration + " sec";
            }

        }

        static public string Balancify(this long currentBal)
        {
            string suffix = string.Empty;
            double val = currentBal;

            if (val >= 10000000)
            {
                suffix = " Cr";
                val /= 10000000;
            }
            else if (val >= 100000)
            {
                suffix = " L";
                val /= 100000;
            }
            else
            {
                return currentBal.IndianCommaFormat();
            }
            // Keeps at most two decimals and drops trailing zeros: 25000000 gives "2.5 Cr", 150000
            // gives "1.5 L".
            return string.Format("{0:#.##}", val) + suffix;
        }

        public static string IndianCommaFormat(this long currentBal)
        {
            if(Mathf.Abs(currentBal) >= 1000 && Mathf.Abs(currentBal) < 10000)
            {
                inr.NumberFormat.CurrencyGroupSizes = shortInrNumberGrouping;
            }
            else
            {
                // Groups of three then two, with the last size repeating, so 12345678 gives
                // "1,23,45,678".
                inr.NumberFormat.CurrencyGroupSizes = inrNumberGrouping;
            }
            
            inr.NumberFormat.CurrencySymbol = string.Empty;
            inr.NumberFormat.CurrencyDecimalDigits = 0;
            return string.Format(inr, "{0:C}", currentBal);
        }

    }
}
