/*
 * Static date helpers: epoch milliseconds, conversion back to local time, hour-based countdown
 * strings and "Mon Dth, Year" dates with English ordinals.
 */
using System;

namespace BranoVex.Util
{
	public class DateUtil
	{
		/// <summary>
		/// Epoch reference, marked UTC.
		/// </summary>
		private static readonly DateTime Jan1st1970 = new DateTime( 1970, 1, 1, 0, 0, 0, DateTimeKind.Utc );

		// Ordinal suffix for each day of the month, indexed by the day
		private static readonly string[] ordinals =
		{
			string.Empty,
			"st", "nd", "rd", "th", "th", "th", "th", "th", "th", "th",
			"th", "th", "th", "th", "th", "th", "th", "th", "th", "th",
			"st", "nd", "rd", "th", "th", "th", "th", "th", "th", "th",
			"st"
		};

		public static long CurrentEpocTimeMillis()
		{
			return ( long )( DateTime.UtcNow - Jan1st1970 ).TotalMilliseconds;
		}

		/// <summary>
		/// Subtracts the UTC epoch from local wall time, and DateTime subtraction ignores Kind, so
		/// the result is offset by the local UTC offset; at UTC+2 it is 7,200,000 larger than
		/// CurrentEpocTimeMillis.
		/// </summary>
		public static long CurrentLocalEpocTimeMillis()
		{
			return ( long )( DateTime.Now - Jan1st1970 ).TotalMilliseconds;
		}

		/// <summary>
		/// Builds a DateTime from epoch ticks and adds the current local offset (Now minus UtcNow)
		/// to give local wall time. The offset is the one in effect now, not the one at that
		/// instant.
		/// </summary>
		public static DateTime GetDateTime( long milliseconds )
		{
			return new DateTime( Jan1st1970.Ticks + milliseconds * TimeSpan.TicksPerMillisecond ) + ( DateTime.Now - DateTime.UtcNow );
		}

		/// <summary>
		/// Days are folded into hours and minutes are padded to two digits; for example, 1 day 2 h
		/// 5 min gives "26:05".
		/// </summary>
		public static string GetHoursMinutesLeftString( TimeSpan timeRemaining )
		{
			return string.Format( "{0}:{1}", timeRemaining.Days * 24 + timeRemaining.Hours, timeRemaining.Minutes.ToString( "D2" ) );
		}

		public static string GetHoursMinutesSecondsLeftString( TimeSpan timeRemaining )
		{
			return string.Format( "{0}:{1}:{2}", timeRemaining.Days * 24 + timeRemaining.Hours, timeRemaining.Minutes.ToString( "D2" ), timeRemaining.Seconds.ToString( "D2" ) );
		}

		/// <summary>
		/// The day of the month indexes ordinals directly, so entries 1 to 31 are used and entry 0
		/// never is.
		/// </summary>
		public static string GetMonthDayYear( DateTime dateTime )
		{
			return string.Format( "{0} {1}{2}, {3}", ConvertMonthToName( dateTime.Month, true ), dateTime.Day, ordinals[ dateTime.Day ], dateTime.Year );
		}

		/// <summary>
		/// Any month outside 1 to 12 returns "Undefined".
		/// </summary>
		public static string ConvertMonthToName( int month, bool shortName = true )
		{
			string monthName = "Undefined";
			switch( month )
			{
				case 1:
					monthName = shortName ? "Jan" : "January";
					break;
				case 2:
					monthName = shortName ? "Feb" : "February";
					break;
				case 3:
					monthName = shortName ? "Mar" : "March";
					break;
				case 4:
					monthName = shortName ? "Apr" : "April";
					break;
				case 5:
					monthName = shortName ? "May" : "May";
					break;
				case 6:
					monthName = shortName ? "Jun" : "June";
					break;
				case 7:
					monthName = shortName ? "Jul" : "July";
					break;
				case 8:
					monthName = shortName ? "Aug" : "August";
					break;
				case 9:
					monthName = shortName ? "Sep" : "September";
					break;
				case 10:
					monthName = shortName ? "Oct" : "October";
					break;
				case 11:
					monthName = shortName ? "Nov" : "November";
					break;
				case 12:
					monthName = shortName ? "Dec" : "December";
					break;
			}

			return monthName;
		}
	}
}
