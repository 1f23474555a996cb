using System.Collections.Concurrent;
using System.Linq;
using BranoVex.Util;
using EatMe.Host;
using EatMe.Mission;
using UnityEngine;
using Xunit;
using NetServer = BranoVex.Network.Server;

namespace EatMe.Tests.Jobs
{
	[Collection("Game")]
	public class LobbyJobsTests
	{
		readonly BootedGame game;

		public LobbyJobsTests(BootedGame game)
		{
			this.game = game;
			game.StartServer();
			Assert.True(game.RunUntil(() => game.InLobby), game.Screen);
		}

		// The loading screen, a guest login, then the lobby with the account's name, coins and shells.
		[Fact]
		public void AGuestLogsInAndTheLobbyShowsTheAccountsNameCoinsAndShells()
		{
			Assert.Contains("LoadingView", game.FirstScreen);
			Assert.DoesNotContain("LobbyView", game.FirstScreen);
			var account = game.Server.FindAccount(NetServer.INSTANCE.AuthServer.AccountId);
			Assert.NotNull(account);
			string screen = game.Screen;
			Assert.DoesNotContain("LoadingView", screen);
			Assert.Contains("[Battle]", screen);
			Assert.Contains("[Shop]", screen);
			Assert.Contains("[playButton]", screen);
			Assert.Contains(account.Name, screen);
			Assert.Contains(account.Coins.ToString(), screen);
			Assert.Contains(account.Shells.ToString(), screen);
		}

		// The server goes away and comes back: the disconnect popup shows, then goes once the game has reconnected.
		[Fact]
		public void TheDisconnectPopupShowsWhileTheServerIsGoneAndGoesWhenTheGameReconnects()
		{
			game.StopServer();
			Assert.True(game.RunUntil(() => PopupController<DisconnectPopupController>.Instance.isVisible, 5f));
			Assert.Contains("DisconnectPopupController", game.Screen);

			game.StartServer();
			Assert.True(game.RunUntil(() => game.InLobby, 15f), game.Screen);
			Assert.DoesNotContain("DisconnectPopupController", game.Screen);
		}

		// The reconnection gives up after its 10 s; the can't-connect popup's Retry logs in again to the same account.
		[Fact]
		public void TheReconnectionGivesUpAfterItsTimeAndRetryLogsInAgain()
		{
			long accountId = NetServer.INSTANCE.AuthServer.AccountId;
			game.StopServer();
			Assert.True(game.RunUntil(() => PopupController<DisconnectPopupController>.Instance.isVisible, 5f));
			float lost = Time.unscaledTime;
			Assert.True(game.RunUntil(() => PopupController<GenericPopupController>.Instance.isVisible, 20f), game.Screen);
			Assert.InRange(Time.unscaledTime - lost, 9f, 13f);

			game.StartServer();
			Assert.True(TouchScreen.Tap("Retry"), game.Screen);
			Assert.True(game.RunUntil(() => game.InLobby && !PopupController<GenericPopupController>.Instance.isVisible, 30f), game.Screen);
			Assert.Equal(accountId, NetServer.INSTANCE.AuthServer.AccountId);
		}

		// The pings go on once the app has its focus back (a store or sign-in dialog over it), so a server lost later is
		// still noticed.
		[Fact]
		public void PingsGoOnWhenTheAppHasItsFocusBack()
		{
			PlayerLoop.SendApplicationFocus(false);
			PlayerLoop.SendApplicationFocus(true);
			var serverLog = new ConcurrentQueue<string>();
			game.Server.Output = serverLog.Enqueue;
			Assert.True(game.RunUntil(() => serverLog.Count(line => line.Contains("] in  CM_PING")) >= 2, 10f));
		}

		// PopupManager's queue holds popups while the loading screen shows, then shows them one at a time, in order.
		[Fact]
		public void QueuedPopupsWaitForTheLoadingScreenThenShowInOrder()
		{
			var first = PopupController<MissionPopupController>.Instance;
			var second = PopupController<GenericPopupController>.Instance;
			LoadingController.Instance.StartLoading();
			first.QueueShow();
			second.QueueShow();
			PlayerLoop.Run(30);
			Assert.False(first.isPopupShown || second.isPopupShown);

			LoadingController.Instance.LoadCompleted();
			Assert.True(game.RunUntil(() => first.isPopupShown, 3f));
			Assert.False(second.isPopupShown);
			first.Hide();
			Assert.True(second.isPopupShown);
			second.Hide();
		}
	}
}
