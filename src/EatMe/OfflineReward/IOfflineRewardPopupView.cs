using System;
using BranoVex.Util;
using Calleza.Packets;
using EatMe.Trophy;

namespace EatMe.OfflineReward
{
	public interface IOfflineRewardPopupView : IView
	{
		event Action<long> OnClaimClickedEvent;
		event Action OnRequestLeaderboardEvent;
		void ShowReward(long id, string title, string message, FishBowlTemplate reward, bool hasLeaderboard);
		void ShowLeaderboard(ITrophyLeadboardPlayerData[] rankItems);
		void UpdateMesaage(string msg);
	}
}
