/*
 * Shows the tournament rank-up popup: Show derives the star count before the win, never below
 * zero, and passes the old and current tier, old stars modulo five and the total.
 */
using UnityEngine;
using BranoVex.Util;
using EatMe.Scripts.GameData;
namespace EatMe.Leaderboard
{
	public class TournamentRankUpPopupController : PopupViewController<TournamentRankUpPopupController, ITournamentRankUpPopupView>
	{
		protected override void Awake ()
		{
			base.Awake ();
			View.OnRequestCloseEvent += Hide;

		}


		public void Show(int starsWon)
		{
			var oldStars = Mathf.Max (GameDataContainer.PlayerData.StarCount - starsWon, 0);
			base.Show ();
			View.Show (GameDataContainer.PlayerData.CalculateTier(oldStars), GameDataContainer.PlayerData.TournamentTier, oldStars % 5, GameDataContainer.PlayerData.StarCount);
		}
	}
}
