/*
 * Subclasses the lobby leaderboard rank item view and turns its colour-setup and badge-toggle
 * hooks into no-ops.
 */
using UnityEngine;
using EatMe.Tournament;
using EatMe.Trophy;

namespace EatMe.Leaderboard {
	
	public class LobbyLeaderboardRankItemTop3View : LobbyLeaderboardRankItemView {

		/// <summary>
		/// isPlayer is ignored, so this override applies no player-specific colouring.
		/// </summary>
		protected override void InitRankItemColors(bool isPlayer) {
			// do nothing
		}

		protected override void SetBadgeIconEnable(bool isEnable) {
			// do nothing	
		}
	}
	
}
