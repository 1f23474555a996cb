/*
 * String and int extension helpers for cleaning, URL-escaping, casing, number formatting and
 * ordinal suffixes, each independent of the others.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;

namespace BranoVex.Util.Extension
{
    public static class ExtString
    {
        public static string Sanitize(this string str)
        {
            // Keeps only word characters, dots, at signs and hyphens, so "a b!c.d" becomes
            // "abc.d".
            return Regex.Replace(str, @"[^\w\.@-]", string.Empty);
        }

        public static string EscapeURL(this string str)
        {
            // The escape writes spaces as "+", which are then turned into "%20", so "a b" becomes
            // "a%20b".
            return WWW.EscapeURL(str).Replace("+", "%20");
        }

        public static string ToTitleCase(this string str)
        {
            // A fixed culture without user overrides keeps the result the same on every machine.
            TextInfo textInfo = new CultureInfo("en-US", false).TextInfo;
            return textInfo.ToTitleCase(str);
        }

        public static string ToNumericFormat(this string str)
        {
            // Parses with the current culture, then rounds and adds group separators, so
            // "1234567.6" gives "1,234,568"; unparsable text throws.
            return Convert.ToDecimal(str).ToString("#,##0");
        }

        public static bool IsEmpty(this string str)
        {
            return string.IsNullOrEmpty(str);
        }

        public static void IfNotEmpty(this string str, System.Action action)
        {
            if (!string.IsNullOrEmpty(str))
                action();
        }

        public static string[] SplitByComma(this string str)
        {
            char[] splitBy = ",".ToCharArray();
            return str.Split(splitBy);
        }


        /// <summary>
        /// The last digit alone picks the suffix, so 22 gives "22nd" and 40 gives "40th".
        /// </summary>
        public static string ToLeaderboardPosition(this int position)
        {
            // in our case we only check for single digit positions
            switch (position % 10)
            {
                case 1 :
                    return position + "st";
                case 2 :
                    return position + "nd";
                case 3 :
                    return position + "rd";
                default :
                    return position + "th";
            }
        }
    }
}
