using System;
using BranoVex.Util;
using BranoVex.Util.Extension;
using Xunit;

namespace EatMe.Tests.Util
{
	public class DateUtilTests
	{
		[Fact]
		public void EpochMillisecondsConvertBackToTheSameLocalTime()
		{
			long now = DateUtil.CurrentEpocTimeMillis();
			DateTime local = DateUtil.GetDateTime( now );
			Assert.InRange( ( DateTime.Now - local ).TotalSeconds, -1, 1 );
			Assert.Equal( new DateTime( 1970, 1, 2 ) + ( DateTime.Now - DateTime.UtcNow ), DateUtil.GetDateTime( 86400000L ), TimeSpan.FromSeconds( 1 ) );
		}

		[Fact]
		public void TimeLeftStringsCountDaysAsHoursAndPadMinutes()
		{
			var left = new TimeSpan( 1, 2, 5, 9 );
			Assert.Equal( "26:05", DateUtil.GetHoursMinutesLeftString( left ) );
			Assert.Equal( "26:05:09", DateUtil.GetHoursMinutesSecondsLeftString( left ) );
		}

		[Fact]
		public void MonthDayYearUsesTheDaysOrdinal()
		{
			Assert.Equal( "Jan 1st, 2020", DateUtil.GetMonthDayYear( new DateTime( 2020, 1, 1 ) ) );
			Assert.Equal( "Feb 22nd, 2021", DateUtil.GetMonthDayYear( new DateTime( 2021, 2, 22 ) ) );
			Assert.Equal( "Mar 13th, 2022", DateUtil.GetMonthDayYear( new DateTime( 2022, 3, 13 ) ) );
			Assert.Equal( "December", DateUtil.ConvertMonthToName( 12, false ) );
			Assert.Equal( "Undefined", DateUtil.ConvertMonthToName( 13 ) );
		}
	}

	public class ExtensionTests
	{
		[Fact]
		public void BestTimePicksTheLargestUnit()
		{
			Assert.Equal( "45 sec", 45L.ConvertToBestTime() );
			Assert.Equal( "2 mins", 150L.ConvertToBestTime() );
			Assert.Equal( "3 hrs", ( 3L * 3600 + 10 ).ConvertToBestTime() );
			Assert.Equal( "2 days", ( 50L * 3600 ).ConvertToBestTime() );
			Assert.Equal( 7000L, 7L.ConvertSecondsToMs() );
			Assert.Equal( 7L, 7999L.ConvertMsToSeconds() );
		}

		[Fact]
		public void BalancesUseIndianGroupingLakhsAndCrores()
		{
			Assert.Equal( "12,34,567", 1234567.IndianCommaFormat().Trim() );
			Assert.Equal( "5,000", 5000L.IndianCommaFormat().Trim() );
			Assert.Equal( "999", 999L.Balancify().Trim() );
			Assert.Equal( "1.5 L", 150000L.Balancify() );
			Assert.Equal( "2.25 Cr", 22500000L.Balancify() );
		}

		[Fact]
		public void TimeSpanStringsShowOnlyTheUnitsThatCount()
		{
			Assert.Equal( "2h 3mins", new TimeSpan( 2, 3, 5 ).GetTimeString() );
			Assert.Equal( "2h 5s", new TimeSpan( 2, 0, 5 ).GetTimeString() );
			Assert.Equal( "3mins", new TimeSpan( 0, 3, 0 ).GetTimeString() );
			Assert.Equal( "0s", TimeSpan.Zero.GetTimeString() );
			Assert.Equal( "1d 2h 3m", new TimeSpan( 1, 2, 3, 4 ).ToString( EnumTimeSpan.DAYS | EnumTimeSpan.HOURS | EnumTimeSpan.MINUTES, "d ", "h ", "m" ) );
		}

		[Fact]
		public void StringHelpers()
		{
			Assert.Equal( "a.b@c-d_e", "a.b@c-d_e !#".Sanitize() );
			Assert.Equal( "1,234,567", "1234567".ToNumericFormat() );
			Assert.Equal( "Big Fish", "big fish".ToTitleCase() );
			Assert.Equal( new[] { "a b", "c" }, "a b,c".SplitByComma() );
			Assert.Equal( "a,b", new[] { "a", "b" }.JoinStr() );
			Assert.Equal( "1st", 1.ToLeaderboardPosition() );
			Assert.Equal( "22nd", 22.ToLeaderboardPosition() );
			Assert.Equal( "5th", 5.ToLeaderboardPosition() );
		}
	}
}
