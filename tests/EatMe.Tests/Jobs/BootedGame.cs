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
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EatMe.Tests.Jobs
{
	// The game as host/ starts it, on a device whose tutorial is done, against the server stand-in on free loopback
	// ports; the player loop is stepped in fake time (the network is real). One start for all the job tests (the "Game"
	// collection): the game's singletons live for the process, as they do for an app's run. Each test class's
	// constructor brings the game back to the lobby.
	[CollectionDefinition("Game")]
	public class GameCollection : ICollectionFixture<BootedGame>
	{
	}

	public sealed class BootedGame : IDisposable
	{
		public readonly GameServer Server = new GameServer { Output = line => { } };
		public readonly string FirstScreen; // what the screen shows three frames after the start
		bool serverUp;
		readonly string prefs = Path.Combine(Path.GetTempPath(), "eatme-prefs-" + Guid.NewGuid().ToString("N") + ".json");

		public BootedGame()
		{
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
