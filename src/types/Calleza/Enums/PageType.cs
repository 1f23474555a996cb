namespace Calleza.Enums
{
	// Lobby pages left to right: their value - 1 is the sibling index and (value - 3) the page offset, so BATTLE sits in the centre.
	public enum PageType
	{
		UNDEFINED = -1,
		NONE = 0,
		SHOP = 1,
		FISHES = 2,
		BATTLE = 3,
		FRIENDS = 4,
		LEADERBOARD = 5,
		TOURNAMENT = 6
	}
}
