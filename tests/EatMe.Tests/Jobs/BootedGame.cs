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
			PlayerPrefs.SetString("BATTLE_COUNT_TO_UNLOCK_TASK", "0"); // the task and quest buttons open without matches played
			PlayerPrefs.SetString("BATTLE_COUNT_TO_UNLOCK_QUEST", "0");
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

		public bool InMatch => GameStateService.Instance.CurrentState == Calleza.Enums.GameState.TABLE && WorldService.Instance != null && WorldService.Instance.IsPlayerAlive
			&& !LoadingController.Instance.isLoading;

		public bool ResultsShown => UnityEngine.Object.FindObjectOfType<EatMe.GameOver.GameOverView>() != null;

		// Plays a whole match from the lobby: taps Play, runs until the results screen, taps Continue (and then the won
		// bowl's Claim, or Discard when the slots are full), runs until the lobby. The match lasts
		// LocalServer.GameData.MatchSeconds of real time (the server's clock): set it short first.
		public void PlayMatch(float seconds = 120f)
		{
			if (!TouchScreen.Tap("playButton")) throw new InvalidOperationException("no Play button shown:\n" + Screen);
			if (!RunUntil(() => ResultsShown && TouchScreen.Tap("ContinueButton"), seconds)) throw new TimeoutException("no results screen:\n" + Screen);
			if (!RunUntil(() => InLobby || TouchScreen.Tap("CliamBtn") || TouchScreen.Tap("DiscardBtn"), 5f) || !RunUntil(() => InLobby, seconds))
				throw new TimeoutException("not back in the lobby:\n" + Screen);
		}

		// A new player on this device, for each job test: the popups a test left open close, the server forgets the
		// device's account and the game logs in again, as its start and the Retry button do, as a new guest (starting
		// coins, empty slots, the starter fish).
		public void NewPlayer()
		{
			foreach (var popup in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
				if (popup is IPopupController shown && shown.isPopupShown) shown.Hide();
			StartServer();
			long old = BranoVex.Network.Server.INSTANCE.AuthServer.AccountId;
			Server.ForgetLogins(old);
			BranoVex.Network.Server.INSTANCE.AuthServer.ClearData(); // no fast reconnection to the old account
			MonoSingleton<BranoVex.Auth.LoginService>.Instance.Login();
			if (!RunUntil(() => BranoVex.Network.Server.INSTANCE.AuthServer.AccountId != old
				&& EatMe.Scripts.GameData.GameDataContainer.PlayerData.PlayerId == BranoVex.Network.Server.INSTANCE.AuthServer.AccountId && InLobby, 30f))
				throw new TimeoutException("no new player in the lobby:\n" + Screen);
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
