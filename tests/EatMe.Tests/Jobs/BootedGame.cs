using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using BranoVex.EventDispatcher;
using System.IO;
using System.Threading;
using BranoVex.Util;
using EatMe.Config;
using EatMe.GameState;
using EatMe.Host;
using EatMe.Tutorial;
using LocalServer;
using UnityEngine;
using Xunit;
using NetServer = BranoVex.Network.Server;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EatMe.Tests.Jobs
{
	// The game as host/ starts it, on a device whose tutorial is done, against the server stand-in on free loopback
	// ports; the player loop is stepped in fake time (the network is real). One start for all the job tests (the "Game"
	// collection): the game's singletons live for the process, as they do for an app's run. Each test class's
	// constructor brings the game back to the lobby. A test that needs a start of its own (a fresh device) boots a
	// subclass; each start is then a new run of the app (NewProcess).
	[CollectionDefinition("Game")]
	public class GameCollection : ICollectionFixture<BootedGame>
	{
	}

	public class BootedGame : IDisposable
	{
		public readonly GameServer Server = new GameServer { Output = line => { } };
		public readonly string FirstScreen; // what the screen shows three frames after the start
		bool serverUp;
		readonly string prefs = Path.Combine(Path.GetTempPath(), "eatme-prefs-" + Guid.NewGuid().ToString("N") + ".json");

		public BootedGame() : this(true)
		{
		}

		// tutorialDone false: a fresh device, which starts in the first-run tutorial.
		protected BootedGame(bool tutorialDone)
		{
			Environment.SetEnvironmentVariable("EATME_PLAYERPREFS", prefs);
			PlayerLoop.Reset();
			PlayerLoop.RealTime = false;
			if (tutorialDone)
			{
				PlayerPrefs.SetInt("TutorialStateNew", (int)TutorialState.COMPLETED);
				PlayerPrefs.SetString("BATTLE_COUNT_TO_UNLOCK_TASK", "0"); // the task and quest buttons open without matches played
				PlayerPrefs.SetString("BATTLE_COUNT_TO_UNLOCK_QUEST", "0");
				PlayerPrefs.SetString("BATTLE_COUNT_TO_UNLOCK_FRIEND", "0"); // the Friends page open before its match count
			}
			NewProcess();
			NetServer.INSTANCE.RegisterPacketListeners(this);
			BeforeStart();
			Server.Start(0, 0);
			serverUp = true;
			FirstScene.Build();
			MonoSingleton<ConfigService>.Instance.Config.NetworkConfig.authUrl.Local = Server.AuthUrl;
			PlayerLoop.Run(3);
			FirstScreen = Screen;
		}

		// Each start is a new run of the app: the services (Singleton<T>) of an earlier start in this process are dropped,
		// and so are the packet and event listeners of its services and scene objects (the network client's own stay).
		static void NewProcess()
		{
			var stale = new HashSet<object>();
			foreach (Type type in typeof(NetServer).Assembly.GetTypes())
				for (Type t = type; t != null && !type.ContainsGenericParameters; t = t.BaseType)
					if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Singleton<>))
					{
						FieldInfo instance = t.GetField("instance", BindingFlags.Static | BindingFlags.NonPublic);
						if (instance.GetValue(null) != null) stale.Add(instance.GetValue(null));
						instance.SetValue(null, null);
					}
			// a new run has no session to resume: it logs in again rather than reconnecting to the last master server
			typeof(NetServer).GetField("timeSinceDisconnection", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(NetServer.INSTANCE, DateTime.MinValue);
			typeof(NetServer).GetField("hasAuthedBefore", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(NetServer.INSTANCE, false);
			Func<object, bool> isStale = o => stale.Contains(o) || o is UnityEngine.Object;
			object received = typeof(NetServer).GetField("PacketReceivedService", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(NetServer.INSTANCE);
			var packetListeners = (IDictionary)typeof(BranoVex.Network.Packets.APacketReceivedService).GetField("packetListeners", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(received);
			var eventListeners = (IDictionary)typeof(GlobalEventDispatcher).GetField("listeners", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(GlobalEventDispatcher.GED);
			lock (packetListeners)
				foreach (IList methods in packetListeners.Values)
					for (int i = methods.Count - 1; i >= 0; i--)
						if (isStale(methods[i].GetType().GetField("PacketListenerInstance", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(methods[i]))) methods.RemoveAt(i);
			lock (eventListeners)
				foreach (IList methods in eventListeners.Values)
					for (int i = methods.Count - 1; i >= 0; i--)
						if (isStale(methods[i].GetType().GetProperty("Key").GetValue(methods[i]))) methods.RemoveAt(i);
		}

		// Runs before the server and the first scene start.
		protected virtual void BeforeStart()
		{
		}

		public string Screen => TouchScreen.Describe();

		// In the lobby once the last connection's login sequence has ended with its game state: the disconnect popup hides as
		// soon as a connection is made, and a state an earlier connection left can still stand before that sequence.
		public bool InLobby => loggedIn && GameStateService.Instance.CurrentState == Calleza.Enums.GameState.LOBBY && !LoadingController.Instance.isLoading
			&& !PopupController<DisconnectPopupController>.Instance.isVisible;

		bool loggedIn; // the listeners are protected: the network finds no private methods of a subclass's base

		[BranoVex.Network.Packets.PacketListener]
		protected void OnConnected(Calleza.Packets.SM_MASTER_SERVER_INIT packet) => loggedIn = false;

		[BranoVex.Network.Packets.PacketListener]
		protected void OnGameState(Calleza.Packets.SM_GAME_STATE packet) => loggedIn = true;

		// Steps frames until the condition holds or the loop's clock has run the seconds given; that clock runs at most three
		// times faster than real time (the sockets' and the server's), however fast the machine: the network's timeouts run
		// on it (3 s to connect, 10 s to reconnect), and a busy machine must still answer within them.
		public bool RunUntil(Func<bool> condition, float seconds = 60f)
		{
			float start = Time.unscaledTime, end = start + seconds;
			var real = System.Diagnostics.Stopwatch.StartNew();
			while (!condition())
			{
				if (Time.unscaledTime >= end) return false;
				PlayerLoop.Step();
				Thread.Sleep(Math.Max(0, (int)((Time.unscaledTime - start) * 1000 / 3 - real.ElapsedMilliseconds)));
			}
			return true;
		}

		public bool InMatch => GameStateService.Instance.CurrentState == Calleza.Enums.GameState.TABLE && WorldService.Instance != null && WorldService.Instance.IsPlayerAlive
			&& !LoadingController.Instance.isLoading;

		public bool ResultsShown => UnityEngine.Object.FindObjectOfType<EatMe.GameOver.GameOverView>() != null;

		// Plays a whole match from the lobby: taps Play, then FinishMatch. The match lasts LocalServer.GameData.MatchSeconds
		// of real time (the server's clock): set it short first.
		public void PlayMatch(float seconds = 120f)
		{
			if (!TouchScreen.Tap("playButton")) throw new InvalidOperationException("no Play button shown:\n" + Screen);
			FinishMatch(seconds);
		}

		// Runs a started match until the results screen, taps Continue (and then the won bowl's Claim, or Discard when the
		// slots are full) and runs until the lobby.
		public void FinishMatch(float seconds = 120f)
		{
			if (!RunUntil(() => ResultsShown && TouchScreen.Tap("ContinueButton"), seconds)) throw new TimeoutException("no results screen:\n" + Screen);
			if (!RunUntil(() => InLobby || TouchScreen.Tap("CliamBtn") || TouchScreen.Tap("DiscardBtn"), 5f) || !RunUntil(() => InLobby, seconds))
				throw new TimeoutException("not back in the lobby:\n" + Screen);
		}

		// A new player on this device, for each job test: a results screen a test left is continued, the popups close,
		// the server forgets the device's account and the game logs in again, as its start and the Retry button do, as a
		// new guest (starting coins, empty slots, the starter fish); the popups its lobby queues close too.
		public void NewPlayer()
		{
			if (ResultsShown) FinishMatch(10f);
			ClosePopups();
			StartServer();
			long old = BranoVex.Network.Server.INSTANCE.AuthServer.AccountId;
			Server.ForgetLogins(old);
			BranoVex.Network.Server.INSTANCE.AuthServer.ClearData(); // no fast reconnection to the old account
			MonoSingleton<BranoVex.Auth.LoginService>.Instance.Login();
			if (!RunUntil(() => BranoVex.Network.Server.INSTANCE.AuthServer.AccountId != old
				&& EatMe.Scripts.GameData.GameDataContainer.PlayerData.PlayerId == BranoVex.Network.Server.INSTANCE.AuthServer.AccountId && InLobby, 30f))
				throw new TimeoutException("no new player in the lobby:\n" + Screen);
			for (int frame = 0; frame < 30; frame++)
			{
				ClosePopups();
				PlayerLoop.Step();
			}
		}

		static void ClosePopups()
		{
			foreach (var popup in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
				if (popup is IPopupController shown && shown.isPopupShown) shown.Hide();
		}

		// The server goes away and comes back: the game reconnects and the login sequence runs again.
		public void Reconnect()
		{
			StopServer();
			if (!RunUntil(() => PopupController<DisconnectPopupController>.Instance.isVisible, 5f)) throw new TimeoutException("no disconnect popup");
			StartServer();
			if (!RunUntil(() => InLobby, 15f)) throw new TimeoutException("not back in the lobby:\n" + Screen);
		}

		public void StopServer()
		{
			Server.Stop();
			serverUp = false;
		}

		public void StartServer()
		{
			if (!serverUp) Server.Start(Server.AuthPort, Server.MasterPort);
			serverUp = true;
		}

		public void Dispose()
		{
			var connection = BranoVex.Network.Server.INSTANCE.GetMasterServerConnection();
			connection.SetReconnectionBlocked(true);
			connection.Disconnect();
			PlayerLoop.Run(5);
			StopServer();
			PlayerLoop.Reset();
			Environment.SetEnvironmentVariable("EATME_PLAYERPREFS", null);
			File.Delete(prefs);
		}
	}
}
