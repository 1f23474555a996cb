namespace EatMe.Leaderboard
{
	public enum LobbyLeaderboardViewType
	{
		RANK,
		REWARD,
		FRIENDS_INACTIVE,
		FRIENDS_LOCKED,
		JOIN_TOURAMENT
	}
}
