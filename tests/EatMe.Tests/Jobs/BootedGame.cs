using System;
using System.IO;
using System.Threading;
using BranoVex.Util;
using EatMe.Config;
using EatMe.GameState;
using EatMe.Host;
using EatMe.Tutorial;
using LocalServer;
using UnityEngine;

namespace EatMe.Tests.Jobs
{
	// The game as host/ starts it, on a device whose tutorial is done, against the server stand-in on free loopback
	// ports; the player loop is stepped in fake time (the network is real). One start per test run, shared by the test
	// classes: the game's singletons live for the process, as they do for an app's run.
	public sealed class BootedGame : IDisposable
	{
		static BootedGame started;
		public readonly GameServer Server = new GameServer { Output = line => { } };
		public readonly string FirstScreen; // what the screen shows three frames after the start
		bool serverUp;
		readonly string prefs = Path.Combine(Path.GetTempPath(), "eatme-prefs-" + Guid.NewGuid().ToString("N") + ".json");

		public BootedGame()
		{
			if (started != null)
			{
				(Server, FirstScreen, prefs) = (started.Server, started.FirstScreen, started.prefs);
				return;
			}
			started = this;
			AppDomain.CurrentDomain.ProcessExit += (sender, e) => Shutdown();
			Environment.SetEnvironmentVariable("EATME_PLAYERPREFS", prefs);
			PlayerLoop.Reset();
			PlayerLoop.RealTime = false;
			PlayerPrefs.SetInt("TutorialStateNew", (int)TutorialState.COMPLETED);
			Server.Start(0, 0);
			serverUp = true;
			FirstScene.Build();
			MonoSingleton<ConfigService>.Instance.Config.NetworkConfig.authUrl.Local = Server.AuthUrl;
			PlayerLoop.Run(3);
			FirstScreen = Screen;
		}

		public string Screen => TouchScreen.Describe();

		public bool InLobby => GameStateService.Instance.CurrentState == Calleza.Enums.GameState.LOBBY && !LoadingController.Instance.isLoading
			&& !PopupController<DisconnectPopupController>.Instance.isVisible;

		// Steps frames until the condition holds or the loop's clock has run the seconds given; each frame also lets a
		// millisecond of real time pass for the sockets (about ten times faster than real time).
		public bool RunUntil(Func<bool> condition, float seconds = 60f)
		{
			float end = Time.unscaledTime + seconds;
			while (!condition())
			{
				if (Time.unscaledTime >= end) return false;
				PlayerLoop.Step();
				Thread.Sleep(1);
			}
			return true;
		}

		public void StopServer()
		{
			started.Server.Stop();
			started.serverUp = false;
		}

		public void StartServer()
		{
			if (!started.serverUp) Server.Start(Server.AuthPort, Server.MasterPort);
			started.serverUp = true;
		}

		public void Dispose()
		{
			// the game runs on for the next test class; it stops when the test run ends
		}

		void Shutdown()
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
