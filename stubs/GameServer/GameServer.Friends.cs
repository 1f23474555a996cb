// Stand-in for the game's auth and master server: the other players of GameData, kept while the server runs and found
// by id as the accounts are.
using System;

namespace LocalServer
{
	public partial class GameServer
	{
		private Account[] otherPlayers;

		public Account[] OtherPlayers
		{
			get
			{
				lock (sync)
				{
					return otherPlayers ?? (otherPlayers = GameData.OtherPlayers(Now));
				}
			}
		}

		private Account FindOtherPlayer(long id)
		{
			return Array.Find(OtherPlayers, player => player.Id == id);
		}
	}
}
