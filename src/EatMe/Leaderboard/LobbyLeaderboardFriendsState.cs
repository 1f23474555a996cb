namespace EatMe.Leaderboard {
	public enum LobbyLeaderboardFriendsState {
		ACTIVE,
		INACTIVE
	}
}
