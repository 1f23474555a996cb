using System;
using Calleza.Packets;
using EatMe.FishCollection;
using EatMe.GameData;
using EatMe.Trophy;

namespace EatMe.Leaderboard
{
	public interface ILobbyLeaderboardView
	{
		event Action OnGlobalClickedEvent;
		event Action OnFriendClickedEvent;
		event Action OnWeeklyClickedEvent;
		event Action OnDailyClickedEvent;
		event Action OnTogglePrizeViewClickedEvent;
		event Action<long> OnRequestOpenProfileEvent;
		event Action OnJoinTouramentClickedEvent;
		event Action<sbyte> OnBattleClickedEvent;
		event Action<sbyte> OnBattleNowClickedEvent;
		void LoadingLeaderboard();
		void SetLeaderboardHasRewards(bool interactable);
		void SetResetTimerVisible(bool visible);
		void SetScrollRectEnable(bool flag);
		void UpdateJoinTouramentView(int timeRemainInSec, FishBowlTemplate[] rewards);
		void UpdateLeaderboards(ClientLeaderboardType type, ITrophyLeadboardPlayerData[] leaderboardRankItems);
		void UpdateResetTimeLeftCounter(int timeLeftInSec);
		void UpdateRewardPrize(ClientLeaderboardType type, LeaderboardRewardInfo[] rewardItems);
		void UpdateTouramentFishPanelView(TournamentTier tierType, int star, sbyte selectedFishId, FishSet[] fishSets);
		void UpdateTouramentTopbar(int trophy, int ticket, int ticketMax, double sec);
	}
}
