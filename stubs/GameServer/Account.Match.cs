// Stand-in for the game's auth and master server: what the player's matches leave on the account.
namespace LocalServer
{
	public partial class Account
	{
		public int GamesPlayed; // matches played to their end
	}
}
