// Stand-in for the Tapjoy SDK: Tapjoy. It connects on its own, as the SDK's auto-connect does at start: the frame after
// the game subscribes to OnConnectSuccess, the event fires. The user id is only logged; nothing else ever fails.
using System;
using UnityEngine;

namespace TapjoyUnity
{
	public static class Tapjoy
	{
		static Action connectSuccess;
		static bool connecting;

		public static event Action OnConnectSuccess
		{
			add
			{
				connectSuccess += value;
				if (connecting) return;
				connecting = true;
				NextFrame.Post(() =>
				{
					Debug.Log("Tapjoy: connected");
					connectSuccess?.Invoke();
				});
			}
			remove { connectSuccess -= value; }
		}

		public static event Action OnConnectFailure;
		public static event Action<string> OnSetUserIDFailure;

		public static void SetUserID(string userId)
		{
			Debug.Log("Tapjoy: user id " + userId);
		}
	}
}
