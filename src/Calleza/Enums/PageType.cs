namespace Calleza.Enums
{
	// Lobby pages left to right: their value - 1 is the sibling index and (value - 3) the page offset, so BATTLE sits in the centre.
	public enum PageType
	{
		NONE = 0,
		UNDEFINED = NONE, // no page of its own: LobbyView keeps the page shown and hides the bottom bar (the fish set info)
		SHOP = 1,
		FISHES = 2,
		BATTLE = 3,
		FRIENDS = 4,
		LEADERBOARD = 5,
		TOURNAMENT = 6
	}
}
