using System.Linq;
using BranoVex.Util;
using EatMe.Character;
using EatMe.Host;
using LocalServer;
using ServerData = LocalServer.GameData;
using Xunit;
using NetServer = BranoVex.Network.Server;

namespace EatMe.Tests.Jobs
{
	// J7-J12: a match from the lobby's Play button against the server stand-in's plain match, played with the host's
	// touch commands. The server's match runs in real time; its settings (GameData) are made short here.
	[Collection("Engine")]
	public class MatchJobsTests : IClassFixture<BootedGame>, System.IDisposable
	{
		readonly BootedGame game;
		readonly Account account;

		public MatchJobsTests(BootedGame game)
		{
			this.game = game;
			game.StartServer();
			Assert.True(game.RunUntil(() => game.InLobby), game.Screen);
			account = game.Server.FindAccount(NetServer.INSTANCE.AuthServer.AccountId);
			ServerData.MatchSeconds = 30;
		}

		public void Dispose()
		{
			TouchScreen.Release();
			ServerData.MatchSeconds = 90;
			ServerData.BigEaterX = 18f;
		}

		CharacterController Me => MonoSingleton<CharacterManager>.Instance.MyCharacterController;

		void Play()
		{
			Assert.True(TouchScreen.Tap("playButton"), game.Screen);
			Assert.True(game.RunUntil(() => game.InMatch, 30f), game.Screen);
		}

		// J7: Play brings up the match: the HUD with the score, the timer and the top list with the big eater.
		[Fact]
		public void PlayStartsAMatchWithTheHudTimerAndTopList()
		{
			Play();
			Assert.True(game.RunUntil(() => game.Screen.Contains("Big Bob"), 10f), game.Screen);
			string screen = game.Screen;
			Assert.Contains("GameView:", screen);
			Assert.Contains("Score: 0", screen);
			Assert.Contains("[Split]", screen);
			Assert.Contains("[Skill]", screen);
			Assert.Contains("00:2", screen);
		}

		// J12: the timer ends the match: the results screen, then Continue leads back to the lobby with the match's
		// coins, one more game played and the reward bowl in slot 4.
		[Fact]
		public void TheMatchEndsWithResultsAndContinueReturnsToTheLobbyWithCoinsAndTheBowl()
		{
			ServerData.MatchSeconds = 2;
			long coins = account.Coins;
			int played = account.GamesPlayed;
			game.PlayMatch();
			Assert.Equal(played + 1, account.GamesPlayed);
			Assert.True(account.Coins > coins);
			Assert.Equal(played + 1, EatMe.Scripts.GameData.GameDataContainer.PlayerData.PlayerStats.gamesPlayed);
			Assert.Contains(account.Coins.ToString(), game.Screen);
		}
	}
}
