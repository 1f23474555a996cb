// Stand-in for the game's auth and master server: the player's Facebook id and push registration id.
namespace LocalServer
{
	public partial class Account
	{
		public string FacebookId;
		public bool ReceivedFbConnectBonus;
		public string PushId;
	}
}
