using System.Linq;
using BranoVex.Util;
using Calleza.Enums;
using EatMe.Character;
using EatMe.Config;
using EatMe.FishBowl;
using EatMe.FishCollection;
using EatMe.SeaWeed;
using Calleza.Packets;
using EatMe.UI.Game;
using EatMe.FishEggs;
using EatMe.Movement;
using EatMe.Scripts.GameData;
using EatMe.Host;
using LocalServer;
using ServerData = LocalServer.GameData;
using Xunit;
using NetServer = BranoVex.Network.Server;

namespace EatMe.Tests.Jobs
{
	// A match from the lobby's Play button against the server stand-in's plain match, played with the host's
	// touch commands. The server's match runs in real time; its settings (GameData) are made short here.
	[Collection("Game")]
	public class MatchJobsTests : System.IDisposable
	{
		readonly BootedGame game;
		readonly Account account;

		public MatchJobsTests(BootedGame game)
		{
			this.game = game;
			game.NewPlayer();
			Assert.True(game.RunUntil(() => game.InLobby), game.Screen);
			account = game.Server.FindAccount(NetServer.INSTANCE.AuthServer.AccountId);
			ServerData.MatchSeconds = 30;
		}

		public void Dispose()
		{
			TouchScreen.Release();
			ServerData.MatchSeconds = 90;
			ServerData.BigEaterX = 18f;
			ServerData.StartFood = 10;
			ServerData.FoodCount = 200;
			ServerData.MergeSeconds = 8;
			ServerData.SplitCooldownMs = 2000;
			ServerData.SmallEaterX = ServerData.SmallEaterY = -6f;
			ServerData.SeaWeedPlaces[0] = (-10f, 10f);
			ConfigService.Instance.SetPlayerPref(ConfigNames.DEFAULT_CONTROLS, MovementType.JOYSTICK);
			// a match still running ends with the connection: the game logs in again to the lobby
			if (!game.InLobby)
			{
				game.StopServer();
				game.StartServer();
				Assert.True(game.RunUntil(() => game.InLobby, 60f), game.Screen);
			}
		}

		CharacterController[] MyFish => MonoSingleton<CharacterManager>.Instance.GetAllSplitCharactersForOwner(WorldService.Instance.PlayerId).ToArray();

		bool ContinueShown => game.Screen.Contains("GameContinueView:");

		// The match's banner of that kind shows.
		static bool Showing<T>() => GameController.Instance.GetAnnouncmentControllers().OfType<T>().Single() is AnnouncmentController banner && banner.isShowing;

		CharacterController Me => MonoSingleton<CharacterManager>.Instance.MyCharacterController;

		void Play()
		{
			Assert.True(TouchScreen.Tap("playButton"), game.Screen);
			Assert.True(game.RunUntil(() => game.InMatch, 60f), game.Screen);
		}

		// Play brings up the match: the HUD with the score, the timer and the top list with the big eater.
		[Fact]
		public void PlayStartsAMatchWithTheHudTimerAndTopList()
		{
			Play();
			Assert.True(game.RunUntil(() => game.Screen.Contains("Big Bob") && game.Screen.Contains("[Skill]"), 60f), game.Screen);
			string screen = game.Screen;
			Assert.Contains("GameView:", screen);
			Assert.Contains("Score: 0", screen);
			Assert.Contains("[Skill]", screen);
			Assert.Contains("00:2", screen);
		}

		// The fish eats Sardine, which waits by the start (a kill, its banner); the timer ends the match: the
		// results list the players by kills and pick the player's own entry for its stats; Continue shows the reward, the
		// match's coins, trophies, a bowl and the fish's experience, which brings its next level; Claim leads back to the
		// lobby with the coins, one more game played, the bowl in its slot and the fish's new level and statistics.
		[Fact]
		public void TheMatchEndsWithResultsAndContinueReturnsToTheLobbyWithCoinsAndTheBowl()
		{
			ServerData.MatchSeconds = 2;
			ServerData.SmallEaterX = 1f; // Sardine by the start
			ServerData.SmallEaterY = 0f;
			ServerData.FoodCount = 0; // the fish eats Sardine alone
			SM_FISH_INFO fish = account.Fish(ServerData.StarterFishId);
			fish.exp = fish.lvlInfos[fish.fishLvl].expCost - 1;
			long coins = account.Coins;
			int played = account.GamesPlayed;
			long trophies = account.BoardPoints[0];
			var slot = System.Array.Find(account.Slots, s => s.state == FishBowlSlotState.EMPTY);
			Assert.True(TouchScreen.Tap("playButton"), game.Screen);
			Assert.True(game.RunUntil(() => Showing<KillAnnouncmentController>(), 60f), game.Screen);
			Assert.True(game.RunUntil(() => game.ResultsShown && game.Screen.Contains("[ContinueButton]"), 60f), game.Screen);
			string results = game.Screen;
			Assert.Contains("GameOverView:", results);
			Assert.Matches("Result:\\s+\"1\"\\s+\"" + account.Name + "\"\\s+\"1\"", results); // one kill
			Assert.Matches("Result:\\s+\"2\"\\s+\"Big Bob\"", results);
			Assert.Matches("Result:\\s+\"3\"\\s+\"Sardine\"", results);
			Assert.Matches("\\[ScreenButton\\]\\s+\"" + account.Name + "\"", results); // the player's own entry's stats
			Assert.Equal(FishBowlSlotState.LOCKED, FishBowlService.Instance.GetFishBowl(slot.slotId).State);

			Assert.DoesNotContain("RewardPopupView", results); // the reward shows after Continue
			Assert.True(TouchScreen.Tap("ContinueButton"));
			Assert.True(game.RunUntil(() => game.Screen.Contains("[CliamBtn]"), 60f), game.Screen);
			Assert.DoesNotContain("Lose the bowl", game.Screen); // a hidden button's labels hide with it
			Assert.True(TouchScreen.Tap("CliamBtn"));
			Assert.True(game.RunUntil(() => game.InLobby, 60f), game.Screen);
			Assert.Equal(played + 1, account.GamesPlayed);
			Assert.Equal(coins + 10, account.Coins);
			Assert.Equal(played + 1, GameDataContainer.PlayerData.PlayerStats.gamesPlayed);
			Assert.Contains("\"" + account.Coins + "\"", game.Screen);
			Assert.Equal(ServerData.MatchBowl, FishBowlService.Instance.GetFishBowl(slot.slotId).Template.templateId);
			Assert.Equal(trophies + ServerData.TrophiesPerMatch + 2 * ServerData.TrophiesPerPlayerBeaten, account.BoardPoints[0]); // first of three
			Assert.Equal(account.BoardPoints[0], GameDataContainer.PlayerData.PlayerStats.trophies);
			FishSet piranha = FishCollectionService.Instance.SelectedFishSet;
			Assert.Equal(2, piranha.Level);
			Assert.Equal((2, 1, 1), (fish.fishLvl, piranha.FishStats.TotalBattles, piranha.FishStats.FishEaten));
		}

		// With the other slots full the match's bowl goes to slot 4; left unopened there by Discard, it is lost on the
		// way back to the lobby.
		[Fact]
		public void DiscardLosesTheMatchsBowl()
		{
			ServerData.MatchSeconds = 2;
			while (account.Slots.Count(s => s.state == FishBowlSlotState.EMPTY) > 1)
			{
				account.PutBowl(ServerData.SlotBowl);
			}
			Assert.True(TouchScreen.Tap("playButton"), game.Screen);
			Assert.True(game.RunUntil(() => game.ResultsShown && game.Screen.Contains("[ContinueButton]"), 60f), game.Screen);
			Assert.Equal(FishBowlSlotState.LOCKED, FishBowlService.Instance.GetFishBowl(4).State);
			Assert.True(TouchScreen.Tap("ContinueButton"));
			Assert.True(game.RunUntil(() => TouchScreen.Tap("DiscardBtn"), 60f), game.Screen);
			Assert.True(game.RunUntil(() => game.InLobby && FishBowlService.Instance.GetFishBowl(4).State == FishBowlSlotState.EMPTY, 60f), game.Screen);
			Assert.Equal(FishBowlSlotState.EMPTY, account.Slots[4].state);
		}

		// The joystick pushed up moves the fish up over the frames; the food it reaches raises the score, it eats the
		// coin above the start, a sea weed on its way holds it for a while, and the food the owned next evolution costs
		// evolves it.
		[Fact]
		public void TheJoystickMovesTheFishWhichEatsFoodScoresAndEvolves()
		{
			ServerData.FoodCount = 1500;
			ServerData.StartFood = 38;
			ServerData.SeaWeedPlaces[0] = (0f, 12f);
			account.Evolution(ServerData.StarterFishId, 1).fishState = FishEvolutionState.UNLOCKED;
			Play();
			float startY = Me.transform.position.y;
			Assert.True(game.RunUntil(() => CoinsSpawner.GetInstance().GetCoin(1) != null, 60f));
			Assert.True(TouchScreen.Joystick(0, 1));
			Assert.True(game.RunUntil(() => Me.transform.position.y > startY + 3f, 60f), "y " + Me.transform.position.y);
			Assert.True(game.RunUntil(() => game.Screen.Contains("Score: ") && !game.Screen.Contains("Score: 0"), 60f), game.Screen);
			Assert.True(game.RunUntil(() => CoinsSpawner.GetInstance().GetCoin(1) == null && Showing<CoinAnnouncmentController>(), 60f));
			SeaWeedController weed = SeaWeedSpawner.Instance.GetAllSeaWeed()[1];
			Assert.True(game.RunUntil(() => weed.ElectricEffect.gameObject.activeSelf, 60f), "y " + Me.transform.position.y);
			Assert.True(game.RunUntil(() => !SeaWeedSpawner.Instance.GetAllSeaWeed().ContainsKey(1), 60f)); // let go: the sea weed goes
			Assert.True(Me.transform.position.y < 17f, "y " + Me.transform.position.y); // held: 2 s would swim 16
			Assert.True(game.RunUntil(() => Me.transform.position.y > 20f, 60f), "y " + Me.transform.position.y);
			Assert.True(game.RunUntil(() => Me.EvolutionId == 1, 60f), "food " + Me.FoodEatenCount);
			Assert.True(System.Math.Abs(Me.transform.position.x) < 1f);
		}

		// In tap mode a finger held to the right of the fish moves it right; held to the left, it turns back; a quick
		// touch, lifted before the next frame, to the right turns it right again. A finger lifted in the lobby, where no
		// control takes it, is up.
		[Fact]
		public void InTapModeAHeldTouchMovesTheFishTowardIt()
		{
			TouchScreen.Touch(10, 10);
			TouchScreen.Release();
			Assert.True(game.RunUntil(() => !UnityEngine.Input.GetMouseButton(0), 1f));
			ConfigService.Instance.SetPlayerPref(ConfigNames.DEFAULT_CONTROLS, MovementType.TAP);
			Play();
			float startX = Me.transform.position.x;
			TouchScreen.Touch(UnityEngine.Screen.width - 10, UnityEngine.Screen.height / 2f);
			Assert.True(game.RunUntil(() => Me.transform.position.x > startX + 3f, 60f), "x " + Me.transform.position.x);
			TouchScreen.Touch(10, UnityEngine.Screen.height / 2f);
			Assert.True(game.RunUntil(() => Me.transform.position.x < startX, 60f), "x " + Me.transform.position.x);
			TouchScreen.Touch(UnityEngine.Screen.width - 10, UnityEngine.Screen.height / 2f);
			TouchScreen.Release();
			float turnX = Me.transform.position.x;
			Assert.True(game.RunUntil(() => Me.transform.position.x > turnX + 3f, 60f), "x " + Me.transform.position.x);
		}

		// Split makes two fish of the player's one; right after, the split's cooldown turns the button off; after
		// their merge time the two join again.
		[Fact]
		public void SplitMakesTwoFishThenTheButtonIsOffDuringTheCooldownAndTheyJoinAgain()
		{
			ServerData.MergeSeconds = 1;
			ServerData.FoodCount = 0; // the two fish hold just what was split
			Play();
			Assert.True(game.RunUntil(() => game.Screen.Contains("[Split]"), 60f), game.Screen);
			Assert.True(TouchScreen.Tap("Split"));
			Assert.True(game.RunUntil(() => MyFish.Length == 2, 60f), game.Screen);
			Assert.Equal(ServerData.StartFood, MyFish.Sum(f => f.FoodEatenCount));
			Assert.DoesNotContain("[Split]", game.Screen);
			Assert.True(TouchScreen.Joystick(0, -1));
			Assert.True(game.RunUntil(() => MyFish.Length == 1, 60f), game.Screen);
			Assert.True(Me.FoodEatenCount >= ServerData.StartFood);
		}

		// With the cooldown over and food enough, the Split button still goes off once the player has as many fish
		// as the world's settings allow.
		[Fact]
		public void SplittingStopsAtTheMostFishAllowed()
		{
			ServerData.StartFood = 80;
			ServerData.SplitCooldownMs = 0;
			ServerData.MergeSeconds = 60;
			Play();
			for (int fish = 2; fish <= ServerData.MaxSplits; fish++)
			{
				Assert.True(game.RunUntil(() => TouchScreen.Tap("Split"), 60f), game.Screen);
				int count = fish;
				Assert.True(game.RunUntil(() => MyFish.Length == count, 60f), game.Screen);
			}
			game.RunUntil(() => false, 1f);
			Assert.True(MyFish.All(f => f.FoodEatenCount >= 10));
			Assert.DoesNotContain("[Split]", game.Screen);
		}

		// A fish with less food than a split needs gets no Split button, one with no more food than the skill
		// costs no Skill button, and a double tap asks for nothing.
		[Fact]
		public void AFishWithTooLittleFoodCannotSplitNorUseItsSkill()
		{
			ServerData.StartFood = 1;
			Play();
			game.RunUntil(() => false, 3f);
			Assert.DoesNotContain("[Split]", game.Screen);
			Assert.DoesNotContain("[Skill]", game.Screen);
			TouchScreen.DoubleTap(500, 500);
			game.RunUntil(() => false, 3f);
			Assert.Single(MyFish);
			Assert.Equal(1, Me.FoodEatenCount);
		}

		// The skill button lays the fish's egg behind it for the skill's food cost; then its cooldown turns it off.
		[Fact]
		public void TheSkillLaysAnEggForItsFoodCostThenCoolsDown()
		{
			Play();
			Assert.True(game.RunUntil(() => game.Screen.Contains("[Skill]"), 60f), game.Screen);
			int food = Me.FoodEatenCount;
			Assert.True(TouchScreen.Tap("Skill"));
			Assert.True(game.RunUntil(() => FishEggSpawner.GetInstance().GetFishEgg(1) != null, 60f), game.Screen);
			Assert.Equal(Me.EaterId, FishEggSpawner.GetInstance().GetFishEgg(1).FishEggData.EaterId);
			Assert.True(game.RunUntil(() => Me.FoodEatenCount == food - 2, 60f), "food " + Me.FoodEatenCount);
			Assert.DoesNotContain("[Skill]", game.Screen);
		}

		// Eaten by the big eater: the continue screen; respawn now costs the coins; with too few coins on the
		// server the game falls back to a plain respawn; left alone, the countdown respawns the fish.
		[Fact]
		public void EatenTheFishRespawnsForCoinsOrFreeWhenShortOrWhenTheCountdownEnds()
		{
			ServerData.BigEaterX = 3f;
			Play();
			Assert.True(game.RunUntil(() => ContinueShown, 60f), game.Screen);
			long coins = account.Coins;
			Assert.True(TouchScreen.Tap("RespawnNowBtn"), game.Screen);
			Assert.True(game.RunUntil(() => game.InMatch, 60f), game.Screen);
			Assert.Equal(coins - ServerData.ContinueCostCoins, account.Coins);
			Assert.True(game.RunUntil(() => GameDataContainer.PlayerData.coin == account.Coins, 60f));

			account.Coins = 10; // the server knows better than the client
			Assert.True(game.RunUntil(() => ContinueShown, 60f), game.Screen);
			Assert.True(TouchScreen.Tap("RespawnNowBtn"), game.Screen);
			Assert.True(game.RunUntil(() => game.InMatch, 60f), game.Screen);
			Assert.Equal(10, account.Coins);

			Assert.True(game.RunUntil(() => ContinueShown, 60f), game.Screen);
			Assert.True(game.RunUntil(() => game.InMatch, 60f), game.Screen);
		}

		// With 10 s or less of the match left, the continue screen offers no respawn.
		[Fact]
		public void NoRespawnIsOfferedWithTenSecondsOrLessLeft()
		{
			ServerData.MatchSeconds = 10;
			ServerData.BigEaterX = 3f;
			Play();
			Assert.True(game.RunUntil(() => ContinueShown, 60f), game.Screen);
			Assert.DoesNotContain("RespawnNowBtn", game.Screen);
		}
	
		// The render frame follows the server's clock (FrameDuration ms a frame, FramesDelay behind), never goes back
		// and never falls behind the latest frame received.
		[Fact]
		public void TheRenderFrameFollowsTheServersClockAndNeverFallsBehind()
		{
			Play();
			var world = WorldService.Instance;
			int first = world.CurrentRenderFrame, last = first;
			var start = System.DateTime.Now;
			game.RunUntil(() =>
			{
				Assert.True(world.CurrentRenderFrame >= last);
				Assert.True(world.CurrentRenderFrame >= world.LatestReceivedFrame);
				last = world.CurrentRenderFrame;
				return (System.DateTime.Now - start).TotalSeconds >= 1.5;
			}, 100f);
			int expected = (int)((System.DateTime.Now - start).TotalMilliseconds / ServerData.FrameMs);
			Assert.InRange(last - first, expected - 4, expected + 4);
		}
	}
}
