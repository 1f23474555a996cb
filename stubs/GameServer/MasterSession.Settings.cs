// Stand-in for the game's auth and master server: the social and device jobs: the Facebook id a
// player connects, with its coin reward given once, and the device's push registration id.
using Calleza.Packets;

namespace LocalServer
{
	public partial class MasterSession
	{
		private void On(CM_UPDATE_FACEBOOK_ID packet)
		{
			account.FacebookId = packet.facebookId;
			if (!account.ReceivedFbConnectBonus)
			{
				account.ReceivedFbConnectBonus = true;
				account.Coins += GameData.Settings().FBConnectBonus;
				Send(new SM_FB_CONNECT_REWARD());
				Send(new SM_CHIPS_UPDATED { chips = account.Coins });
			}
		}

		private void On(CM_REGISTER_DEVICE_PUSH_NOTIFICATION packet)
		{
			account.PushId = packet.pushNotificationRegId;
			server.Log(name, "    push id of account " + account.Id + ": \"" + account.PushId + "\"");
		}
	}
}
