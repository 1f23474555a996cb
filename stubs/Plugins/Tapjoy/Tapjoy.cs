// Stand-in for the Tapjoy SDK: Tapjoy. There is no Tapjoy service here: nothing connects, the user id is only logged,
// and the events (there for the game to subscribe) never fire.
using System;
using UnityEngine;

namespace TapjoyUnity
{
	public static class Tapjoy
	{
		public static event Action OnConnectSuccess;
		public static event Action OnConnectFailure;
		public static event Action<string> OnSetUserIDFailure;

		public static void SetUserID(string userId)
		{
			Debug.Log("Tapjoy: user id " + userId);
		}
	}
}
