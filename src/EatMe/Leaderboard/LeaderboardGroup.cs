namespace EatMe.Leaderboard
{
	public enum LeaderboardGroup
	{
		Global = 0
	}
}
