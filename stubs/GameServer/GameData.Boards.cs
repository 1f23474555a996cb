// Stand-in for the game's auth and master server: the leaderboards' and the tournament's settings (short, so a run
// sees a board's cache and a fish's tournament cooldown end) and the few other players the boards rank the player with.
using System;

namespace LocalServer
{
	public static partial class GameData
	{
		public const sbyte TournamentBoard = 1, DailyRanking = 1, WeeklyRanking = 2; // group 1; rankings of group 0 (0: total)
		public const int TicketsPerBattleNow = 1;
		public static int BoardRefreshSec = 60, TournamentCooldownSec = 180;  // fields, so a test or a run can make them shorter; a cooldown outlasts its match (MatchSeconds)

		// Another player on the boards: points on the total, daily and weekly boards (rankings 0-2), in the tournament, and stars.
		public class Rival
		{
			public long Id;
			public string Name;
			public long[] Points;
			public long TournamentPoints;
			public sbyte Stars;

			// The server knows it as another player (GameData.Friends.cs): its profile, and a friend request it takes at once.
			public Account Player(DateTime now)
			{
				Account player = new Account(Id, now) { Name = Name, BestTrophies = (int)Points[0] };
				Points.CopyTo(player.BoardPoints, 0);
				return player;
			}
		}

		public static readonly Rival[] Rivals =
		{
			new Rival { Id = 11, Name = "Barracuda", Points = new long[] { 900, 40, 260 }, TournamentPoints = 120, Stars = 7 },
			new Rival { Id = 12, Name = "Mackerel", Points = new long[] { 450, 25, 110 }, TournamentPoints = 60, Stars = 3 },
			new Rival { Id = 13, Name = "Anchovy", Points = new long[] { 120, 10, 30 }, TournamentPoints = 15, Stars = 1 },
			new Rival { Id = 14, Name = "Sardine", Points = new long[] { 30, 2, 8 }, TournamentPoints = 0, Stars = 0 }
		};

		// When a board's period ends: the daily board at midnight, the weekly board and the tournament season on Monday; 0: never.
		public static DateTime? BoardReset(sbyte groupId, sbyte rankingId, DateTime now)
		{
			DateTime monday = now.Date.AddDays(7 - ((int)now.DayOfWeek + 6) % 7);
			if (groupId == TournamentBoard) return monday;
			if (rankingId == DailyRanking) return now.Date.AddDays(1);
			if (rankingId == WeeklyRanking) return monday;
			return null;
		}
	}
}
