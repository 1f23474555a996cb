using System;
using BranoVex.Util;
using EatMe.GameData;

namespace EatMe.Leaderboard
{
	public interface ITournamentRankUpPopupView : IView
	{
		event Action OnRequestCloseEvent;
		void Show(TournamentTier startTier, TournamentTier endTier, int startStars, int endStars);
	}
}
