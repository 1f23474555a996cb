/*
 * Drives login to the master server. On Start it subscribes to global events and server packets,
 * then calls the inherited Login. AttemptToAuthenticate, an override of the base hook, routes to a
 * Game Center, device or Google Play Games login call on Server.INSTANCE. Each call carries a
 * friend-to-join id that is handed out once and then cleared. A successful auth response hides the
 * disconnect popup, a master disconnect shows one, and a received Quettra portrait JSON is
 * repacked into a CM_QUETTRA_PORTRAIT packet sent to the server.
 */
using UnityEngine;
using BranoVex.EventDispatcher;
using BranoVex.Network;
using BranoVex.Util;
using BranoVex.Network.Event;
using Debug = BranoVex.Util.Debug;

using BranoVex.Network.Packets;

using Calleza;
using Calleza.Packets;
using Calleza.Enums;

using BranoVex.AndroidPlugin.Events;
using GameAnalyticsSDK;

namespace EatMe.Auth
{
	public class EatMeAuthService : BranoVex.Auth.LoginService
	{
		protected override void Start ()
		{
			base.Start ();

			// Listeners are attached before Login so the auth response and disconnect events can
			// reach this object.
			GlobalEventDispatcher.GED.AddEventListener (this);
			Server.INSTANCE.RegisterPacketListeners (this);

            Debug.Log("#auth Attempting to Login!");
			Login();
		}

		[PacketListener]
		void OnReceiveAuthResponse (SM_MASTER_AUTH_RESPONSE packet)
        {
            Debug.Log("#auth Received Auth response " + packet.authResponse);

			bool isSuccess = packet.authResponse == MasterAuthResponse.SUCCESS;
			// Only success is acted on; other responses leave any popup as it is.
			if (isSuccess) {
                
                PopupController<DisconnectPopupController>.Instance.Hide ();
			}			
		}

		[EventListener]
		void OnDisconnectedFromMaster (EventDisconnectedFromMasterServer evt)
		{
			Scripts.Util.MonoSingleton<EatMe.Popup.PopupManager>.Instance.ShowDisconnectionPopup ();
		}

		[EventListener]
		private void OnEventQuettraPortraitReceived(EventQuettraPortraitReceived evnt)
		{
            // The JSON is decoded into a Hashtable; each string field is cast directly, so a
            // missing key yields null for that field.
            System.Collections.Hashtable portraitDatas = (System.Collections.Hashtable)GA_MiniJSON.JsonDecode(evnt.Portrait);

            // List fields are converted from ArrayList to string[]; if one of those keys is
            // missing, the conversion call throws and no packet is sent.
            Server.INSTANCE.SendPacket(new Calleza.Packets.CM_QUETTRA_PORTRAIT()
            {
                portrait = new Calleza.Packets.PlayerPortrait()
                {
                    gender = (string)portraitDatas["gender"],
                    mcc = (string)portraitDatas["mcc"],
                    mnc = (string)portraitDatas["mnc"],
                    carrier = (string)portraitDatas["carrier"],
                    age = (string)portraitDatas["age"],
                    locale = (string)portraitDatas["locale"],
                    device = (string)portraitDatas["device"],
                    googleAdId = (string)portraitDatas["googleAdId"],
                    country = (string)portraitDatas["country"],
                    city = (string)portraitDatas["city"],
                    lifeStages = ((System.Collections.ArrayList)portraitDatas["lifeStages"]).ToArray(typeof(string)) as string[],
                    categories = ((System.Collections.ArrayList)portraitDatas["categories"]).ToArray(typeof(string)) as string[],
                    interests = ((System.Collections.ArrayList)portraitDatas["interests"]).ToArray(typeof(string)) as string[],
                    brands_strong = ((System.Collections.ArrayList)portraitDatas["brands_strong"]).ToArray(typeof(string)) as string[],
                    brands_medium = ((System.Collections.ArrayList)portraitDatas["brands_medium"]).ToArray(typeof(string)) as string[],
                    brands_weak = ((System.Collections.ArrayList)portraitDatas["brands_weak"]).ToArray(typeof(string)) as string[],
                }
            });
		}

		protected override void AttemptToAuthenticate (LoginType device, string accessToken, string userId = "")
		{
			Debug.Log ("#auth AttemptToAuthenticate with: " + device);
			// Login types not listed here fall through without any login call.
			switch (device) {
			case LoginType.GAME_CENTER:
				AuthenticateGameCenter (accessToken);
				break;
			case LoginType.DEVICE:
				AuthenticateDevice (accessToken);
				break;
			case LoginType.GOOGLE_PLAY_GAMES:
				AuthenticateGooglePlayGames (accessToken, userId);
				break;
			}
		}

        private void AuthenticateGameCenter(string accessToken)
		{
			Debug.Log ("#auth Sending game center auth");
			Server.INSTANCE.GameCenterLogin (accessToken, getFriendToJoinId ());
		}

		private void AuthenticateDevice(string accessToken)
		{
			Debug.Log ("#auth Sending device auth");
			Server.INSTANCE.DeviceLogin (getFriendToJoinId ());
		}

		private void AuthenticateGooglePlayGames (string accessToken, string userId)
		{
			Debug.Log ("#auth Sending google play game auth, userId: " + userId);
            Server.INSTANCE.GooglePlayGamesLogin (accessToken, userId, getFriendToJoinId ());
		}

		/// <summary>
		/// Returns a pending friend id only once: with FriendToJoinId at 42, the first call returns
		/// 42 and clears it, so a later login call gets 0.
		/// </summary>
		private long getFriendToJoinId ()
		{
			if (FriendToJoinId != 0) {
				long idToReturn = FriendToJoinId;
				FriendToJoinId = 0;
				return idToReturn;
			}
			
			// 0 is the same value the check above treats as no pending friend.
			long id = 0;
			
			Debug.Log ("==== GET FRIEND TO JOIN ID NOT SUPPORTED ===");
			return id;
		}
	}
}
