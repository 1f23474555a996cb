// Stand-in for the game's auth and master server: the player's places on the boards and in the tournament.
using System;
using System.Collections.Generic;
using Calleza.Packets;

namespace LocalServer
{
	public partial class Account
	{
		// Points on the total, daily and weekly boards (rankings 0-2), taken from the matches' trophies.
		public readonly long[] BoardPoints = new long[3];
		public int BestTrophies; // the most points the total board has had
		public bool TournamentRegistered;
		public long TournamentPoints;
		public sbyte TournamentStars;
		// Each fish's end of tournament cooldown (UTC).
		public readonly Dictionary<sbyte, DateTime> TournamentCooldowns = new Dictionary<sbyte, DateTime>();

		// The client shows whole seconds left, rounded down (FishSet): in the last second the fish shows ready, and is.
		public bool OnTournamentCooldown(sbyte fishId, DateTime now)
		{
			DateTime end;
			return TournamentCooldowns.TryGetValue(fishId, out end) && end >= now.AddSeconds(1);
		}

		public SM_TOURNAMENT_INFO TournamentInfo(DateTime now)
		{
			return new SM_TOURNAMENT_INFO { registered = TournamentRegistered, awards = TournamentStars, tournamentSeasonEndTimestamp = GameServer.Epoch(GameData.BoardReset(GameData.TournamentBoard, 0, now).Value) };
		}
	}
}
