namespace EatMe.Leaderboard
{
	// The values are the server's ranking ids of the global group; FRIENDS is built on the client.
	public enum ClientLeaderboardType
	{
		TOTAL = 0,
		DAILY = 1,
		WEEKLY = 2,
		FRIENDS = 3,
		TOURAMENT = 4
	}
}
