using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using BranoVex.Util;
using BranoVex.Auth;
using EatMe.Config;
using EatMe.FishBowl;
using EatMe.Host;
using EatMe.Movement;
using GooglePlayGames;
using UnityEngine;
using VoxelBusters.NativePlugins;
using Xunit;
using NetServer = BranoVex.Network.Server;

namespace EatMe.Tests.Jobs
{
	// Settings, the social accounts, rate us and push registration, from the lobby's top-bar gear.
	[Collection("Game")]
	public class SettingsJobsTests : IDisposable
	{
		readonly BootedGame game;
		readonly ConcurrentQueue<string> serverLog = new ConcurrentQueue<string>();

		public SettingsJobsTests(BootedGame game)
		{
			this.game = game;
			game.Server.Output = serverLog.Enqueue;
			game.NewPlayer();
			Assert.True(game.RunUntil(() => game.InLobby), game.Screen);
		}

		public void Dispose()
		{
			game.Server.Output = line => { };
			if (PopupController<ControllerPopupSettings>.Instance.isVisible) TouchScreen.Tap("CloseButton");
		}

		LocalServer.Account Account => game.Server.FindAccount(NetServer.INSTANCE.AuthServer.AccountId);

		ConfigService Config => MonoSingleton<ConfigService>.Instance;

		void OpenSettings()
		{
			Assert.True(TouchScreen.Tap("setting"), game.Screen);
			Assert.True(game.RunUntil(() => PopupController<ControllerPopupSettings>.Instance.isVisible, 2f));
		}

		bool ServerGot(string text) => game.RunUntil(() => serverLog.Any(line => line.Contains(text)), 10f);

		// What the game writes to its log while the action runs (the engine's Debug.Log goes to the console).
		static string LogOf(Action action)
		{
			var output = Console.Out;
			var log = new StringWriter();
			Console.SetOut(log);
			try { action(); }
			finally { Console.SetOut(output); }
			return log.ToString();
		}

		// As the app's next start does: log in again with the last login type, with no session to resume.
		void LogInAgain()
		{
			int logins = serverLog.Count(line => line.Contains("out SM_GAME_STATE gameState=LOBBY"));
			NetServer.INSTANCE.AuthServer.ClearData();
			MonoSingleton<LoginService>.Instance.Login();
			Assert.True(game.RunUntil(() => serverLog.Count(line => line.Contains("out SM_GAME_STATE gameState=LOBBY")) > logins, 20f), game.Screen);
			Assert.True(game.RunUntil(() => game.InLobby, 20f), game.Screen);
		}

		// The first tap opens the settings with the player's id; tap control and a lower music volume are kept,
		// reported on close, and read back at the next login.
		[Fact]
		public void SettingsOpenOnTheFirstTapAndKeepTheControlsAndVolume()
		{
			OpenSettings();
			Assert.Contains("Player ID: " + Account.Id, game.Screen);

			Assert.True(TouchScreen.Tap("ToggleTapToMove"));
			Assert.Contains("[ToggleJoystick] off", game.Screen);
			Assert.True(TouchScreen.Slide("SliderMusic", 0.3f));
			Assert.True(TouchScreen.Tap("CloseButton"));
			Assert.True(ServerGot("CM_CLIENT_EVENT_WITH_VALUE value=0.3 type=MUSIC_VOLUME_STATE_UPDATED"));
			Assert.False(PopupController<ControllerPopupSettings>.Instance.isVisible);

			LogInAgain();
			Assert.True(game.RunUntil(() => Config.GetConfigEnum<MovementType>(ConfigNames.DEFAULT_CONTROLS) == MovementType.TAP, 5f));
			OpenSettings();
			Assert.Contains("[ToggleTapToMove] on", game.Screen);
			Assert.Contains("[SliderMusic] 0.30", game.Screen);
			Assert.True(TouchScreen.Tap("CloseButton"));

			Assert.True(PlayShortMatch());
			Assert.Contains(serverLog, line => line.Contains("in  CM_PLAY ") && line.Contains("isJoystick=False"));
			game.FinishMatch(); // Continue, the reward, back to the lobby
			PlayerPrefs.DeleteKey(ConfigNames.DEFAULT_CONTROLS.ToString());
		}

		// Plays a match of a few seconds from the lobby, up to its results screen.
		bool PlayShortMatch()
		{
			int seconds = LocalServer.GameData.MatchSeconds;
			LocalServer.GameData.MatchSeconds = 3;
			try { return TouchScreen.Tap("playButton") && game.RunUntil(() => game.ResultsShown && game.Screen.Contains("[ContinueButton]"), 60f); }
			finally { LocalServer.GameData.MatchSeconds = seconds; }
		}

		// A setting the player has not changed takes the server's default at each login; a kept one wins over it.
		[Fact]
		public void KeptSettingsWinOverTheServersDefaultsAndTheOthersTakeThem()
		{
			PlayerPrefs.SetString(ConfigNames.DEFAULT_CONTROLS.ToString(), MovementType.TAP.ToString());
			PlayerPrefs.SetString(ConfigNames.DEFAULT_MUSIC_VOLUME.ToString(), "0.3");
			LogInAgain();
			Assert.True(game.RunUntil(() => Config.GetConfigEnum<MovementType>(ConfigNames.DEFAULT_CONTROLS) == MovementType.TAP, 5f));
			Assert.Equal(0.3f, Config.GetConfigFloat(ConfigNames.DEFAULT_MUSIC_VOLUME));

			PlayerPrefs.DeleteKey(ConfigNames.DEFAULT_CONTROLS.ToString());
			PlayerPrefs.DeleteKey(ConfigNames.DEFAULT_MUSIC_VOLUME.ToString());
			LogInAgain();
			Assert.True(game.RunUntil(() => Config.GetConfigEnum<MovementType>(ConfigNames.DEFAULT_CONTROLS) == MovementType.JOYSTICK, 5f));
			Assert.Equal(1f, Config.GetConfigFloat(ConfigNames.DEFAULT_MUSIC_VOLUME));
		}

		// Signing in with Google Play logs the game in again as that account, and the next login signs in the same
		// way; a sign-in the player cancels falls back to the device's own account.
		[Fact]
		public void GooglePlaySignInSwitchesAccountsIsRememberedAndFallsBackToTheDevice()
		{
			long deviceAccount = Account.Id;
			OpenSettings();
			Assert.True(TouchScreen.Tap("SocialLoginButton"));
			Assert.True(game.RunUntil(() => game.InLobby && NetServer.INSTANCE.AuthServer.AccountId != deviceAccount, 20f), game.Screen);
			long socialAccount = Account.Id;
			Assert.Equal("GOOGLE_PLAY_GAMES", PlayerPrefs.GetString("LAST_LOGIN_TYPE"));

			LogInAgain();
			Assert.Equal(socialAccount, Account.Id);

			MonoSingleton<LoginService>.Instance.LogoutSocialPlatform();
			PlayGamesLocalUser.CancelsSignIn = true;
			try { LogInAgain(); }
			finally { PlayGamesLocalUser.CancelsSignIn = false; }
			Assert.Equal(deviceAccount, Account.Id);
			Assert.Equal("DEVICE", PlayerPrefs.GetString("LAST_LOGIN_TYPE"));
		}

		// Connecting Facebook sends its id and brings the connect reward once; disconnecting and connecting again
		// brings none.
		[Fact]
		public void ConnectingFacebookRewardsOnce()
		{
			long coins = Account.Coins;
			OpenSettings();
			Assert.True(TouchScreen.Tap("FacebookButton"));
			Assert.True(game.RunUntil(() => Account.FacebookId != null, 10f));
			Assert.True(TouchScreen.Tap("CloseButton")); // the top bar counts the coins up once no popup shows
			Assert.True(game.RunUntil(() => game.Screen.Contains("\"" + (coins + 100) + "\""), 5f), game.Screen);

			OpenSettings();
			Assert.True(TouchScreen.Tap("FacebookButton")); // disconnects
			Assert.False(Facebook.Unity.FB.IsLoggedIn);
			OpenSettings();
			Assert.True(TouchScreen.Tap("FacebookButton"));
			Assert.True(game.RunUntil(() => serverLog.Count(line => line.Contains("in  CM_UPDATE_FACEBOOK_ID")) == 2, 10f));
			game.RunUntil(() => false, 1f); // a reward would follow at once
			Assert.Single(serverLog, line => line.Contains("out SM_FB_CONNECT_REWARD"));
			Assert.Equal(coins + 100, Account.Coins);
		}

		// The results screen's share hands the match's last snapshot (taken at an in-match banner) to the phone's
		// share sheet (recording is not supported here, so the video share stays hidden).
		[Fact]
		public void TheResultsScreenSharesTheMatchsSnapshot()
		{
			Assert.True(PlayShortMatch(), game.Screen);
			Assert.DoesNotContain("[shareVideoBtn]", game.Screen);
			Assert.Contains("Share image (", LogOf(() => TouchScreen.Tap("shareImageBtn")));
			game.FinishMatch(); // Continue, the reward, back to the lobby
		}

		// Rate us opens the game's store page.
		[Fact]
		public void RateUsOpensTheStorePage()
		{
			OpenSettings();
			string log = LogOf(() => TouchScreen.Tap("RateUsButton"));
			Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=", log);
		}

		// The app going to the background with a bowl to unlock sets a reminder, which registers the device for push:
		// the server keeps its id; with push turned off the device registers an empty id.
		[Fact]
		public void PushRegistrationSendsTheDevicesIdOrAnEmptyOneWhenTurnedOff()
		{
			var slot = Account.PutBowl(1);
			LogInAgain();
			Assert.True(game.RunUntil(() => Singleton<FishBowlService>.Instance.HasFishBowlToUnlock(), 5f));
			PlayerLoop.SendApplicationPause(true);
			PlayerLoop.SendApplicationPause(false);
			Assert.True(game.RunUntil(() => Account.PushId == "local-push-" + SystemInfo.deviceUniqueIdentifier, 10f), Account.PushId); // set when CM_REGISTER_DEVICE_PUSH_NOTIFICATION is handled

			PlayerPrefs.SetString(ConfigNames.TOGGLE_PUSH_NOTIFICATION.ToString(), "False");
			try
			{
				LogInAgain();
				Assert.True(game.RunUntil(() => !Config.GetConfigBool(ConfigNames.TOGGLE_PUSH_NOTIFICATION), 5f));
				NPBinding.NotificationService.RegisterForRemoteNotifications(); // as at the next start
				Assert.True(game.RunUntil(() => Account.PushId == string.Empty, 10f));
			}
			finally
			{
				PlayerPrefs.DeleteKey(ConfigNames.TOGGLE_PUSH_NOTIFICATION.ToString());
				slot.state = Calleza.Enums.FishBowlSlotState.EMPTY;
			}
		}
	}

	// A start after a run that connected Facebook: the SDK starts again, signed out in memory, with the token it kept.
	public class FacebookKeptGame : BootedGame
	{
		protected override void BeforeStart()
		{
			Facebook.Unity.FB.LogInWithReadPermissions();
			typeof(Facebook.Unity.AccessToken).GetProperty("CurrentAccessToken").SetValue(null, null);
			typeof(Facebook.Unity.FB).GetProperty("IsInitialized").SetValue(null, false);
		}
	}

	[Collection("Engine")]
	public class FacebookKeptTests : IClassFixture<FacebookKeptGame>, IDisposable
	{
		readonly FacebookKeptGame game;

		public FacebookKeptTests(FacebookKeptGame game)
		{
			this.game = game;
		}

		public void Dispose()
		{
			Facebook.Unity.FB.LogOut(); // signed out, as the other starts of this process expect
		}

		// A Facebook connected in an earlier run stays connected: the game sends its id at the start, the Battle page
		// shows no Facebook chest, and the friend who plays is found among its Facebook friends.
		[Fact]
		public void AFacebookConnectedInAnEarlierRunStaysConnected()
		{
			Assert.True(game.RunUntil(() => game.InLobby && game.Server.FindAccount(NetServer.INSTANCE.AuthServer.AccountId)?.FacebookId != null, 20f), game.Screen);
			Assert.True(game.RunUntil(() => Singleton<EatMe.FriendList.FriendService>.Instance.GetFriends().Any(f => f.SocialNetworkId == Facebook.Unity.FB.PlayingFriendId), 5f));
			Assert.DoesNotContain("FacebookButton", game.Screen);
		}
	}
}
