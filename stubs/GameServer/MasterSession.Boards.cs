// Stand-in for the game's auth and master server: the leaderboards and the tournament. A board ranks
// the player with GameData's other players by their points; the tournament board (group 1) registers the player on
// the first request; a tournament match costs the fish a cooldown, or a ticket (item 30000) to skip it.
using System;
using System.Collections.Generic;
using System.Linq;
using Calleza.Enums;
using Calleza.Packets;

namespace LocalServer
{
	public partial class MasterSession
	{
		private void On(CM_REQUEST_LEADERBOARD request)
		{
			DateTime now = GameServer.Now;
			bool tournament = request.groupId == GameData.TournamentBoard;
			if (tournament && request.periodId == -1 && !account.TournamentRegistered)
			{
				account.TournamentRegistered = true;
				Send(account.TournamentInfo(now));
			}
			Send(Board(request.groupId, request.rankingId, request.periodId, now));
		}

		private void On(CM_PLAY_TOURNAMENT request)
		{
			DateTime now = GameServer.Now;
			sbyte fishId = account.SelectedFish;
			if (!account.TournamentRegistered || account.OnTournamentCooldown(fishId, now) && (!request.payWithTicket || account.Tickets < GameData.TicketsPerBattleNow))
			{
				Send(new SM_PLAY_TOURNAMENT_FAILED()); // the client has no listener for it
				return;
			}
			if (account.OnTournamentCooldown(fishId, now))
			{
				account.Tickets -= GameData.TicketsPerBattleNow;
				Send(new SM_ITEM_INFO { itemId = GameData.TicketItemId, amount = account.Tickets });
			}
			account.TournamentCooldowns[fishId] = now.AddSeconds(GameData.TournamentCooldownSec);
			SendFish(account.Fish(fishId));
			StartMatch(true);
		}

		// The registration and the fishes' cooldowns again, after a reconnection.
		private void LoginBoards()
		{
			if (account.TournamentRegistered)
			{
				Send(account.TournamentInfo(GameServer.Now));
			}
			foreach (sbyte fishId in account.TournamentCooldowns.Keys)
			{
				SendFish(account.Fish(fishId));
			}
		}

		// A match's trophies go to the tournament board, or else to the total, daily and weekly boards. The tournament
		// board's new standing is sent when the client asks (its results do, to show the rank change).
		private void AfterMatchBoards(MatchSummary match)
		{
			if (match.Tournament)
			{
				account.TournamentPoints = Math.Max(0, account.TournamentPoints + match.Trophies);
			}
			else
			{
				for (int ranking = 0; ranking < account.BoardPoints.Length; ranking++)
				{
					account.BoardPoints[ranking] = Math.Max(0, account.BoardPoints[ranking] + match.Trophies);
				}
				account.BestTrophies = (int)Math.Max(account.BestTrophies, account.BoardPoints[0]);
			}
		}

		// The board asked for, most points first. A period other than -1 is one that has ended (its reset time is past).
		private SM_LEADERBOARD Board(sbyte groupId, sbyte rankingId, int periodId, DateTime now)
		{
			bool tournament = groupId == GameData.TournamentBoard;
			var entries = new List<LeaderboardEntry>();
			foreach (GameData.Rival rival in GameData.Rivals)
			{
				long points = tournament ? rival.TournamentPoints : rival.Points[Math.Clamp((int)rankingId, 0, 2)];
				entries.Add(new LeaderboardEntry { playerId = rival.Id, displayName = rival.Name, facebookId = string.Empty, points = points, specialState = tournament ? rival.Stars : (sbyte)0 });
			}
			long own = tournament ? account.TournamentPoints : account.BoardPoints[Math.Clamp((int)rankingId, 0, 2)];
			LeaderboardEntry player = new LeaderboardEntry { playerId = account.Id, displayName = account.Name, facebookId = string.Empty, points = own, specialState = tournament ? account.TournamentStars : (sbyte)0 };
			entries.Add(player);
			LeaderboardEntry[] ranked = entries.OrderByDescending(e => e.points).ThenBy(e => e.playerId == account.Id ? 1 : 0).ToArray();
			DateTime? reset = periodId == -1 ? GameData.BoardReset(groupId, rankingId, now) : now.AddSeconds(-1);
			return new SM_LEADERBOARD
			{
				groupId = groupId, rankingId = rankingId, periodId = periodId, type = LeaderboardType.GLOBAL,
				refreshTime = GameServer.Epoch(now.AddSeconds(GameData.BoardRefreshSec)), resetTime = reset.HasValue ? GameServer.Epoch(reset.Value) : 0,
				topPlayers = ranked, currentPlayerPosition = Array.IndexOf(ranked, player) + 1, currentPlayerPoints = own
			};
		}
	}
}
