namespace EatMe.Trophy
{
	public interface ITrophyLeadboardPlayerData
	{
		long PlayerId { get; }
		string PlayerName { get; }
		long Trophy { get; }
		int Rank { get; }
		int RankDiff { get; }
		int Stars { get; }
		bool IsMyPlayer { get; }
		bool ShowBadge { get; }
		bool ShowStars { get; }
	}
}
