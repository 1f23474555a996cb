/*
 * Integer formatting extensions. ToRankName scales by 0.001, and IndianCommaFormat groups digits
 * in Indian style using one shared hi-IN culture whose currency settings it overwrites on every
 * call.
 */
using System.Globalization;
using UnityEngine;

namespace BranoVex.Util.Extension
{
    public static class ExtInt
    {
        static CultureInfo inr = new CultureInfo("hi-IN");
        static int[] inrNumberGrouping = new int[] { 3, 2 };
        static int[] shortInrNumberGrouping = new int[] { 3, 1 };

        public static string ToRankName(this int order)
        {
            // Float multiplication, formatted with the current culture; for example, 1500 gives
            // roughly 1.5.
            var factor = 0.001f;
            return (order * factor).ToString();
        }

        public static string IndianCommaFormat(this int currentBal)
        {
            // Magnitudes from 1000 to 9999 use {3,1} and all others use {3,2}; for example,
            // 1234567 with {3,2} becomes "12,34,567".
            if(Mathf.Abs(currentBal) >= 1000 && Mathf.Abs(currentBal) < 10000)
            {
                inr.NumberFormat.CurrencyGroupSizes = shortInrNumberGrouping;
            }
            else
            {
                inr.NumberFormat.CurrencyGroupSizes = inrNumberGrouping;
            }
            // Remove rupeee symbols and other any after decimal
            inr.NumberFormat.CurrencyDecimalDigits = 0;
            // With zero decimals and an empty symbol, "{0:C}" yields only the grouped digits, and
            // the sign pattern still follows hi-IN.
            inr.NumberFormat.CurrencySymbol = string.Empty;

            return string.Format(inr, "{0:C}", currentBal);
        }

    }
}
