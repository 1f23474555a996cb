/*
 * Measures round-trip latency to the server and watches for a lost connection. While the game
 * state is not OFFLINE, Ping sends a CM_PING every two seconds, but only once the previous ping
 * has been answered. Pong, reached through the listener registration in Start, computes PingMs,
 * the running average and a server clock offset. A coroutine copies the server's traffic counters
 * each second and uses lastSentPingTime as a watchdog that shows disconnection popups when an
 * answer is overdue. Pausing or losing focus stops the pings, and resuming restarts them.
 */
using System;
using System.Collections;
using EatMe.Analytics;
using EatMe.Config;
using EatMe.GameState;
using EatMe.Popup;
using EatMe.Scripts.Util;
using BranoVex.Network;
using BranoVex.Network.Packets;
using BranoVex.Util;
using Calleza.Enums;
using Calleza.Packets;
using SmartLocalization;
using UnityEngine;
using Debug = BranoVex.Util.Debug;

namespace EatMe.PingPong
{
	public class PingPongService : MonoSingleton<PingPongService>
	{
		public int AvgPingMs;
		private int PingCounter;
		public long PacketsSent;
		public long PacketsSentPerSecond;
		public long PacketsReceived;
		public long PacketsReceivedPerSecond;
		public long BytesSent;
		public long BytesReceived;
		public long BytesReceivedPerSecond;
		public long BytesSentPerSecond;
		private long serverTimeOffset;
		public long serverTimeOffsetCompensated;
		/// <summary>
		/// Allows only one outstanding ping; it is cleared on send and set again by Pong or a
		/// restart.
		/// </summary>
		private bool canSendPing;
		private float MAX_PING_TIMEOUT = 4.5f;
		private int MAX_FORC_RECONNECTON_TIMEOUT = 10;

		/// <summary>
		/// Set to -1 when the server is found disconnected and to 0 after a reset.
		/// </summary>
		public int PingMs = -1;
		private float RepeatIntervalSeconds = 2f;
		/// <summary>
		/// Time the pending ping was sent or a connection event happened; MinValue means nothing is
		/// pending and the watchdog is idle.
		/// </summary>
		public DateTime lastSentPingTime = DateTime.MinValue;
		/// <summary>
		/// Smallest one-way delay seen so far; only a lower value lets the clock offset change, and
		/// it is never reset.
		/// </summary>
		private int lowestTripDelay = int.MaxValue;

		public bool IsPoorConnection
		{
			// The disconnected value of -1 never counts as poor.
			get { return PingMs > ConfigService.Instance.GetConfigInt(ConfigNames.POOR_CONNECTION_MS); }
		}

		protected override void Awake()
		{
			base.Awake();
			canSendPing = true;
			GameStateService.Instance.OnGameStateUpdated += x =>
			{
				if(x != Calleza.Enums.GameState.OFFLINE)
				{
                    StartPingPong();
				}
			};
		}

		private void Start()
		{
            Server.INSTANCE.RegisterPacketListeners(this);
            StartCoroutine(LogAveragePing());
			StartCoroutine(PingLookup());

			// A fresh master connection resets the stats, starts the watchdog from now and reopens
			// the ping gate.
			Server.INSTANCE.OnConnectedToMasterServer += () =>
			{
                lastSentPingTime = DateTime.Now;
				PingMs = 0;
				PingCounter = 0;
				AvgPingMs = 0;
                canSendPing = true;
				HidePopups();
			};

			Server.INSTANCE.AuthServer.OnAuthSuccess += () =>
			{
                lastSentPingTime = DateTime.Now;
			};
		}

		private IEnumerator LogAveragePing()
		{
			while(true)
			{
				yield return new WaitForSeconds(30);
				if(Server.INSTANCE.IsConnected() && AvgPingMs > 0)
				{
					AnalyticsService.Instance.SendClientEventWithFloatValue(ClientAnalyticEvent.AVERAGE_PING,
						Application.internetReachability, AvgPingMs);
				}
			}
		}
		private IEnumerator PingLookup()
		{
			yield return new WaitForSeconds(3);
            lastSentPingTime = DateTime.Now;
			while(true)
			{
				PacketsSent = Server.INSTANCE.PacketsSent;
				PacketsReceived = Server.INSTANCE.PacketsReceived;
				PacketsReceivedPerSecond = Server.INSTANCE.PacketsReceivedPerSecond;
				PacketsSentPerSecond = Server.INSTANCE.PacketsSentPerSecond;
				BytesSent = Server.INSTANCE.BytesSent;
				BytesReceived = Server.INSTANCE.BytesReceived;
				BytesReceivedPerSecond = Server.INSTANCE.BytesReceivedPerSecond;
				BytesSentPerSecond = Server.INSTANCE.BytesSentPerSecond;

				CheckIfInternetStillAvailable();
				yield return new WaitForSeconds(1);
			}
		}
		private void CheckIfInternetStillAvailable()
		{
			// After 4.5 s without an answer, the disconnection popup is shown on each one-second
			// check. After 10 s, the can't-connect popup is also shown and the timer restarts, so
			// that popup returns about every 10 s until a pong arrives.
			if(!IsLastPingTimeDefaultTime() && IsPastMaxPingTime())
			{
				Debug.Log("#Packet Way too long before last ping was received, seconds:" +
				          (DateTime.Now - lastSentPingTime).TotalSeconds +
				          " lastPing:" + lastSentPingTime.ToLongTimeString());
				PopupManager.Instance.ShowDisconnectionPopup();
				if(IsPastForceReconnection())
				{
                    lastSentPingTime = DateTime.Now;     
					PopupManager.Instance.ShowCantConnectPopup (LanguageManager.Instance.GetTextValue ("GenericPopup_CantConnectMessage"));
				}
			}
		}

		private bool IsLastPingTimeDefaultTime()
		{
			return lastSentPingTime == DateTime.MinValue;
		}

		private bool IsPastMaxPingTime()
		{
			return (DateTime.Now - lastSentPingTime).TotalSeconds > MAX_PING_TIMEOUT;
		}

		private bool IsPastForceReconnection()
		{
			return (DateTime.Now - lastSentPingTime).TotalSeconds > MAX_FORC_RECONNECTON_TIMEOUT;
		}

		private void StartPingPong()
		{
			// Cancelling first keeps a restart from stacking a second repeating invoke.
			CancelInvoke("Ping");
			canSendPing = true;
			Ping();
			InvokeRepeating("Ping", RepeatIntervalSeconds, RepeatIntervalSeconds);
		}

		public void OnApplicationPause(bool paused)
		{
			if (paused)
			{
				StopPingPong();
			}
			else if (GameStateService.Instance.CurrentState != Calleza.Enums.GameState.OFFLINE)
			{
				StartPingPong();
			}
		}
		public void OnApplicationFocus(bool focus)
		{
			if (!focus)
			{
				StopPingPong();
			}
			else if (GameStateService.Instance.CurrentState != Calleza.Enums.GameState.OFFLINE)
			{
				StartPingPong();
			}
		}
        
		private void StopPingPong()
		{
			Debug.Log("#Packet stopping ping: " + DateTime.Now.ToLongTimeString() + " diff:" + (DateTime.Now - lastSentPingTime).TotalSeconds);
            lastSentPingTime = DateTime.MinValue;
			PingMs = 0;
			PingCounter = 0;
			AvgPingMs = 0;
			// Cancels every Invoke on this component. PingLookup keeps running, but the MinValue
			// time keeps its watchdog idle.
			CancelInvoke();
		}

		private void Ping()
		{
            if (canSendPing && GameStateService.Instance.CurrentState != Calleza.Enums.GameState.OFFLINE)
			{
				if(Server.INSTANCE.IsConnected())
				{
                    Server.INSTANCE.SendPacket(new CM_PING());
                    lastSentPingTime = DateTime.Now;
					canSendPing = false;
				}
				else
				{
					Debug.Log("#Packet ping: server disconnected:");
					// Clearing the pending time keeps the watchdog from firing in this case;
					// canSendPing is left unchanged.
					PingMs = -1;
					lastSentPingTime = DateTime.MinValue;
				}
			}
		}

		[PacketListener]
		private void Pong(SM_PONG packet)
		{
			DateTime receivedTime = DateTime.Now;
			// A pong with no pending ping, such as one after a stop or disconnect, updates no
			// stats but still reopens the gate and hides the popups.
			if (!IsLastPingTimeDefaultTime())
			{
				PingMs = (int) (receivedTime - lastSentPingTime).TotalMilliseconds;
				lastSentPingTime = DateTime.MinValue;
				// Integer running mean, with PingCounter incremented before the division. For
				// example, an average of 100 over 3 pings and a new 140 ms gives (300 + 140) / 4 =
				// 110.
				AvgPingMs = (AvgPingMs * PingCounter + PingMs) / ++PingCounter;
				calculateServerTimeOffset(receivedTime.Ticks / TimeSpan.TicksPerMillisecond, PingMs, packet.serverTimeMs);
			}
            canSendPing = true;

            HidePopups ();
        }
        
        private void HidePopups()
        {
            PopupManager.Instance.HideDisconnectionPopup();
			PopupManager.Instance.HideCantConnectPopup ();
        }

		[PacketListener]
		private void OnReceivedPing(MASTER_PING packet)
		{
			// Answers server-sent pings directly, without touching the client's own ping state.
			Server.INSTANCE.SendPacket(new MASTER_PONG());
		}

		/*
		Modified NTP Server Time Synchronization Algorithm.

		The 'Clock Offset' of the network time protocol is the 'Server Time Offset' here.

			The network time protocol takes into consideration trip delay and clock drift rate when 
			calculating the amount of time to adjust. Both of these factors aid the client to 
			determine the amount of (minimal) error occurring. In other words, we can adjust our clock offset based on
			the trip delay and clock drift rate to more closely match the clock within the server.


		Notes:
			- Clock drift is ignored by choice and is probably not needed for a video game.
		*/

		private void calculateServerTimeOffset(long receivedTimeMs, int rtt, long serverTimeMs)
		{
			// Half the round trip, truncated, so 81 ms gives 40.
			int tripDelay = rtt / 2;

			// Less the delay, less is the uncertainty in estimation of the offset and hence we update our offset
			if (tripDelay < lowestTripDelay)
			{
				lowestTripDelay = tripDelay;

				// Server receive time estimation is tripDelay ms earlier than client receive time. offset compensated for trip delay.
				serverTimeOffsetCompensated = receivedTimeMs - serverTimeMs;
				// Example: a receive time of 10,000 ms, a server time of 9,000 ms and an RTT of 80
				// ms give a tripDelay of 40, serverTimeOffsetCompensated of 1,000 and a new offset
				// of 960. The public field keeps the difference before the trip delay is
				// subtracted.
				long newOffset = serverTimeOffsetCompensated - tripDelay;
				Debug.LogWarning($"Resynchronizing server time -> new offset = {newOffset} old offset = {serverTimeOffset}");
				serverTimeOffset = newOffset;
			}
              
		} 
	}
}
