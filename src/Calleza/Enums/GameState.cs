namespace Calleza.Enums
{
	public enum GameState
	{
		OFFLINE,
		LOBBY,
		TABLE
	}
}
