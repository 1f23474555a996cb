using System.Collections.Generic;
using System.Linq;
using BranoVex.Util;
using Calleza.Packets;
using Calleza.Enums;
using EatMe.FishBowl;
using EatMe.GameState;
using EatMe.Food;
using EatMe.Host;
using EatMe.Tutorial;
using UnityEngine;
using Xunit;
using NetServer = BranoVex.Network.Server;

namespace EatMe.Tests.Jobs
{
	// A fresh device: no PlayerPrefs, so the game starts in the first-run tutorial.
	public class FreshGame : BootedGame
	{
		public readonly List<TutorialState> Steps = new List<TutorialState>();
		public readonly Dictionary<TutorialState, string> Screens = new Dictionary<TutorialState, string>();
		bool played;

		public FreshGame() : base(false)
		{
		}

		public static TutorialStateService Tutorial => Singleton<TutorialStateService>.Instance;

		public bool InTutorial => MonoSingleton<TutorialUI>.Instance != null && MonoSingleton<TutorialWorldService>.Instance != null
			&& MonoSingleton<TutorialWorldService>.Instance.IsPlayerAlive;

		// Plays the tutorial through as a player would, once: swims toward the food in sight, taps Split and the skill
		// while their step asks, and claims the reward; notes each step and the screen it opens with.
		public void PlayTutorial()
		{
			if (played) return;
			played = true;
			Assert.True(RunUntil(() => InTutorial && GameStateService.Instance.CurrentState == Calleza.Enums.GameState.LOBBY, 20f), Screen);
			while (Tutorial.currentState != TutorialState.COMPLETED && Time.unscaledTime < 300f)
			{
				TutorialState state = Tutorial.currentState;
				if (Steps.Count == 0 || Steps[Steps.Count - 1] != state)
				{
					Steps.Add(state);
					Screens[state] = Screen;
				}
				var world = MonoSingleton<TutorialWorldService>.Instance;
				if (world.IsPlayerAlive && world.ComputerFish != null) Touch(world.PlayerParentFish.transform.position - world.ComputerFish.transform.position);
				else if (world.IsPlayerAlive) TouchTowardFood();
				if (state == TutorialState.SPLIT) TouchScreen.Tap("Split");
				if (state == TutorialState.POO) TouchScreen.Tap("Skill");
				if (state == TutorialState.REWARD && !TouchScreen.Tap("CliamBtn")) TouchScreen.Tap("ContinueButton");
				PlayerLoop.RealTime = state == TutorialState.POO; // the skill button's cooldown runs on the clock of the day
				RunUntil(() => false, 0.5f);
			}
			PlayerLoop.RealTime = false;
			Assert.True(Tutorial.currentState == TutorialState.COMPLETED, Screen);
			Assert.True(RunUntil(() => InLobby, 20f), Screen);
			// the lobby tutorial's test goes on to open this bowl
			BowlGiven = Server.FindAccount(NetServer.INSTANCE.AuthServer.AccountId).Slots.Select(s => s.item.rarity).ToArray();
			BowlInSlot0 = FishBowlService.Instance.GetBowlRarityForSlot(0);
		}

		public FishBowlRarity[] BowlGiven;
		public FishBowlRarity BowlInSlot0;

		// A finger held on the tap-to-move area, toward the food nearest the player's fish (as the event system hands it on).
		public static void TouchTowardFood()
		{
			TutorialFishController player = MonoSingleton<TutorialWorldService>.Instance.PlayerParentFish;
			Vector3 fish = player.transform.position;
			// food close by to one side would take a turn tighter than the fish's: that waits until it is ahead
			Transform nearest = MonoSingleton<TutorialFoodSpawner>.Instance.GetComponentsInChildren<FoodController>()
				.Select(food => food.transform).OrderBy(food => (food.position - fish).sqrMagnitude)
				.FirstOrDefault(food => (food.position - fish).magnitude > 4f || Vector3.Dot((food.position - fish).normalized, player.faceDirection) > 0.8f);
			Touch(nearest != null ? nearest.position - fish : Vector3.right);
		}

		// A finger held on the screen in that direction from the player's fish, as a player touches it.
		public static void Touch(Vector3 direction)
		{
			Vector3 target = MonoSingleton<TutorialWorldService>.Instance.PlayerParentFish.transform.position + direction.normalized * 8f;
			Vector3 at = Tutorial.GetMainCamera().WorldToScreenPoint(target);
			TouchScreen.Touch(at.x, at.y);
		}
	}

	public class TapToMoveGame : FreshGame
	{
		protected override void BeforeStart()
		{
			PlayerPrefs.SetString("DEFAULT_CONTROLS", "TAP");
		}
	}

	[Collection("Engine")]
	public class TutorialJobsTests : IClassFixture<TapToMoveGame>
	{
		readonly TapToMoveGame game;

		public TutorialJobsTests(TapToMoveGame game)
		{
			this.game = game;
			game.PlayTutorial();
		}

		// A fresh device starts in the tutorial; each step shows its instruction and moves on as the player does it;
		// the reward's claim ends in the lobby with the tutorial's bowl in a slot.
		[Fact]
		public void TheTutorialRunsItsStepsInOrderAndEndsInTheLobbyWithTheTutorialBowl()
		{
			Assert.Equal(new[] { TutorialState.EAT_FOOD, TutorialState.SPLIT, TutorialState.REGROUP, TutorialState.POO, TutorialState.TIMER,
				TutorialState.LEADERBOARD, TutorialState.FAKE_GAME, TutorialState.REWARD }, game.Steps);
			Assert.DoesNotContain("LobbyView", game.FirstScreen);
			Assert.Contains("Eat to grow", game.Screens[TutorialState.EAT_FOOD]);
			Assert.Matches(@"World:\n  .* \(you\) size [\d.]+ at \d+ \d+\n  FoodSpawner: Food_", game.Screens[TutorialState.EAT_FOOD]); // the fish and the food in view
			Assert.Contains("[Split]", game.Screens[TutorialState.SPLIT]);
			Assert.Contains("[Skill]", game.Screens[TutorialState.POO]);
			Assert.Contains("[Skip]", game.Screens[TutorialState.POO]);
			Assert.Contains("Beat the clock", game.Screens[TutorialState.TIMER]);
			Assert.Contains("Bob", game.Screens[TutorialState.LEADERBOARD]);
			Assert.Contains("[ContinueButton]", game.Screens[TutorialState.REWARD]);

			Assert.Contains(FishBowlRarity.TUTORIAL, game.BowlGiven);
			Assert.Contains("LobbyView", game.Screen);
			Assert.DoesNotContain("TutorialPanel", game.Screen);
			Assert.Equal(FishBowlRarity.TUTORIAL, game.BowlInSlot0);
		}

		// What the lobby tutorial's callout or bubble shows, the button it points at included; empty when none shows.
		static string Callout(BootedGame game)
		{
			string[] lines = game.Screen.Split('\n');
			int at = System.Array.FindIndex(lines, line => line.TrimStart() == "LobbyTutorialActionView:");
			if (at < 0) return "";
			int indent = lines[at].Length - lines[at].TrimStart().Length;
			return string.Join("\n", lines.Skip(at).TakeWhile((line, i) => i == 0 || line.Length - line.TrimStart().Length > indent));
		}

		// Back in the lobby the guided callouts start (LobbyTutorialStateNew moved on from NOT_STARTED): a welcome
		// bubble, then, once it is tapped, a callout on the tutorial bowl's slot; tapping the slot opens the bowl's popup,
		// where the callouts point at Start unlock and then, once it is tapped, at Open now; the bowl's reward follows.
		// Then the first quest: its button after the first battle, its introduction in the quest popup, its claim after
		// the second; the claimed bowl's reward completes the Piranha's parts, and the callout points at the fish; once
		// the player hatches that evolution, the collection's callouts run the hatch tutorial; then the buy-a-skin quest's
		// introduction and the skin panel's callouts.
		[Fact]
		public void TheLobbyCalloutsWelcomeThenPointAtTheTutorialBowlAndItsPopupsButtonsAsEachIsTapped()
		{
			Assert.Equal(LobbyTutorialState.COMPLETED_FISHBOWL_TUTORIAL, FreshGame.Tutorial.currentLobbyTutorialState);
			Assert.True(game.RunUntil(() => game.Screen.Contains("Welcome to the lobby!"), 10f), game.Screen);
			Assert.True(TouchScreen.Tap("Ok"), game.Screen);
			Assert.True(game.RunUntil(() => game.Screen.Contains("You won a fish bowl! Tap it."), 10f), game.Screen);
			string callout = Callout(game);
			Assert.Contains("FishBowlSlot", callout);
			Assert.Contains("[slotButton]", callout);
			Assert.Contains("5s", callout); // the tutorial bowl's unlock time

			Assert.True(TouchScreen.Tap("slotButton"), game.Screen);
			Assert.True(game.RunUntil(() => PopupController<FishBowlPopupController>.Instance.isPopupShown, 5f), game.Screen);
			Assert.Contains("Starter Bowl", game.Screen);
			Assert.DoesNotContain("You won a fish bowl! Tap it.", game.Screen);

			// in the bowl's popup the callouts go on: Start unlock, then Open now
			Assert.True(game.RunUntil(() => game.Screen.Contains("Start unlocking the bowl."), 5f), game.Screen);
			Assert.Contains("[StartUnlockButton]", Callout(game));
			Assert.True(TouchScreen.Tap("StartUnlockButton"), game.Screen);
			Assert.True(game.RunUntil(() => game.Screen.Contains("Open it now!"), 5f), game.Screen);
			Assert.Contains("[OpenNowButton]", Callout(game));

			// Open now opens the bowl: its reward popup shows the first of the three parts of the Piranha's next evolution,
			// with a callout on it; its Ok (as the bubbles in front are tapped away) brings the evolution's own tutorial
			// popup, whose pages run to its OkBtn; then the reward popup's CloseButton goes back to the lobby.
			Assert.True(TouchScreen.Tap("OpenNowButton"), game.Screen);
			Assert.True(game.RunUntil(() => game.Screen.Contains("You found a fish part!"), 10f), game.Screen);
			Assert.Contains("1 / 3", game.Screen.Substring(game.Screen.IndexOf("FishBowlRewardPopupController:")));
			Assert.True(game.RunUntil(() =>
			{
				if (game.Screen.Contains("You found a fish part!")) TouchScreen.Tap("Ok");
				return game.Screen.Contains("Collect parts to hatch a new evolution");
			}, 10f), game.Screen);
			Assert.True(game.RunUntil(() => game.Screen.Contains("[OkBtn]"), 60f), game.Screen);
			Assert.Contains("Your fish evolves!", game.Screen);
			Assert.True(TapPastWelcome("OkBtn"), game.Screen);
			Assert.True(game.RunUntil(() => !game.Screen.Contains("EvolutionTutorialPopupController"), 5f), game.Screen);
			Assert.True(TapPastWelcome("CloseButton"), game.Screen);
			Assert.True(game.RunUntil(() => !game.Screen.Contains("FishBowlRewardPopupController"), 5f), game.Screen);

			var account = game.Server.FindAccount(NetServer.INSTANCE.AuthServer.AccountId);
			Assert.Equal(1, account.ItemCount(10)); // the Piranha evolution 1's common part
			Assert.False(FishBowlService.Instance.HasTutorialFishBowl);
			Assert.Equal(LobbyTutorialState.COMPLETED_FISHBOWL_TUTORIAL, FreshGame.Tutorial.currentLobbyTutorialState);

			// the opened tutorial bowl brings the first quest ("Proving Grounds"): its callout waits for the quest button
			// (locked until the first battle); a welcome shown again before the quest arrives is tapped away
			Assert.Contains(account.Tasks, t => t.taskId == 501 && t.progress == 0);
			Assert.False(game.RunUntil(() => game.Screen.Contains("LobbyTutorialActionView")
				&& !(Callout(game).Contains("Welcome to the lobby!") && TouchScreen.Tap("Ok")), 3f), game.Screen);

			// the first battle opens the quest button: the callout points at it, and the quest popup introduces the quest
			LocalServer.GameData.MatchSeconds = 2;
			game.PlayMatch();
			Assert.True(game.RunUntil(() => game.Screen.Contains("You have a new quest! Tap to see it."), 10f), game.Screen);
			Assert.True(TouchScreen.Tap("questButton"), game.Screen);
			foreach (string step in new[] { "Complete quests to win rewards.\"", "Finish this quest to win its bowl." })
			{
				Assert.True(game.RunUntil(() => game.Screen.Contains(step), 5f), game.Screen);
				Assert.True(TouchScreen.Tap("Ok"), game.Screen);
			}
			Assert.True(game.RunUntil(() => Callout(game).Contains("[closeButton]"), 5f), game.Screen); // the popup's, brought to the front
			Assert.True(TouchScreen.Tap("closeButton"), game.Screen);
			Assert.True(game.RunUntil(() => !PopupController<EatMe.Mission.QuestPopupController>.Instance.isPopupShown, 5f), game.Screen);
			Assert.Equal(LobbyTutorialState.COMPLETED_QUEST_INTRO_TUTORIAL, FreshGame.Tutorial.currentLobbyTutorialState);

			// the second battle completes it: the callouts point at the quest button, then at the quest's claim
			game.PlayMatch();
			Assert.True(game.RunUntil(() => Callout(game).Contains("Your quest is done! Tap to see it."), 10f), game.Screen);
			Assert.True(game.RunUntil(() => Callout(game).Contains("[questButton]") && TouchScreen.Tap("questButton"), 5f), game.Screen);
			Assert.True(game.RunUntil(() => Callout(game).Contains("[claimQuest]") && TouchScreen.Tap("claimQuest"), 5f), game.Screen);
			Assert.Equal(LobbyTutorialState.TAP_QUEST_CLIAM_REWARD, FreshGame.Tutorial.currentLobbyTutorialState);
			int slot = 0; // the claimed bowl's, once the server has put it
			Assert.True(game.RunUntil(() => (slot = System.Array.FindIndex(account.Slots, s => s.item.templateId == LocalServer.GameData.ProvingGroundsBowl) + 1) > 0
				&& TouchScreen.Tap("closeButton"), 5f), game.Screen);
			Assert.True(game.RunUntil(() => FishBowlService.Instance.GetBowlRarityForSlot((sbyte)(slot - 1)) == FishBowlRarity.DAILY_TASK, 5f), game.Screen);
			Assert.True(TouchScreen.Tap("slotButton", slot), game.Screen);
			Assert.True(game.RunUntil(() => TouchScreen.Tap("StartUnlockButton"), 5f), game.Screen);
			Assert.True(game.RunUntil(() => FishBowlService.Instance.GetFishBowl(slot - 1).Unlocked && TouchScreen.Tap("OpenNowButton"), 5f), game.Screen);
			Assert.True(game.RunUntil(() => Callout(game).Contains("More parts for your fish!"), 10f), game.Screen);
			Assert.True(TouchScreen.Tap("Ok"), game.Screen);
			Assert.True(game.RunUntil(() => !PopupController<FishBowlRewardPopupController>.Instance.isPopupShown || TouchScreen.Tap("CloseButton") && false, 5f), game.Screen);
			Assert.Equal(LobbyTutorialState.COMPLETED_QUEST_CLIAM_TUTORIAL, FreshGame.Tutorial.currentLobbyTutorialState);

			// the Piranha's next evolution has all its parts: the callouts point at the fish
			Assert.True(game.RunUntil(() => game.Screen.Contains("[fishParentButton] \"Your fish can evolve! Open your collection.\""), 10f), game.Screen);
			Assert.True(TouchScreen.Tap("fishParentButton"), game.Screen);
			Assert.True(game.RunUntil(() => game.Screen.Contains("FishCollectionView:"), 5f), game.Screen);
			Assert.Equal(LobbyTutorialState.TAP_FISH_COLLECTION, FreshGame.Tutorial.currentLobbyTutorialState);
			Assert.True(FreshGame.Tutorial.IsLobbyTutorialCompleted);


			// the player hatches that evolution; back in the collection, the callouts point at the Piranha's select button,
			// then at its hatching evolution, and a last bubble ends the hatch tutorial
			Assert.True(game.RunUntil(() => game.Screen.Contains("fishSetInfoView:") || TouchScreen.Tap("Piranha") && false, 3f), game.Screen);
			Assert.True(TouchScreen.Tap("fishButton", 2), game.Screen);
			Assert.True(game.RunUntil(() => TouchScreen.Tap("HatchBtn"), 2f), game.Screen);
			Assert.True(game.RunUntil(() => game.Screen.Contains("[SpeedUpBtn]"), 5f), game.Screen);
			Assert.True(TouchScreen.Tap("CloseBtn"), game.Screen);
			Assert.True(game.RunUntil(() => TouchScreen.Tap("backBtn"), 2f), game.Screen);
			Assert.True(game.RunUntil(() => TouchScreen.Tap("fishParentButton"), 2f), game.Screen);
			Assert.True(game.RunUntil(() => Callout(game).Contains("Select your fish for battle.") && Callout(game).Contains("[selectBtn]"), 5f), game.Screen);
			Assert.True(TouchScreen.Tap("selectBtn"), game.Screen);
			Assert.True(game.RunUntil(() => Callout(game).Contains("Tap the new evolution.") && Callout(game).Contains("[fishButton]"), 5f), game.Screen);
			Assert.True(TouchScreen.Tap("fishButton"), game.Screen);
			Assert.True(game.RunUntil(() => Callout(game).Contains("It hatches soon. Meanwhile, play on!"), 5f), game.Screen);
			Assert.True(TouchScreen.Tap("Ok"), game.Screen);
			Assert.Equal(LobbyTutorialState.COMPLETED_HATCH_TUTORIAL, FreshGame.Tutorial.currentLobbyTutorialState);

			// the buy-a-skin quest (given when the first was claimed): the quest popup (open by itself on the new quest)
			// introduces it, and the Piranha's panel points at its customizing, then at its skins
			Assert.True(game.RunUntil(() => !PopupController<EatMe.Mission.QuestPopupController>.Instance.isPopupShown || TouchScreen.Tap("closeButton") && false, 3f), game.Screen);
			Assert.True(game.RunUntil(() => TouchScreen.Tap("questButton"), 3f), game.Screen);
			Assert.True(game.RunUntil(() => Callout(game).Contains("New quest: buy a skin for your fish."), 3f), game.Screen);
			Assert.True(TouchScreen.Tap("Ok"), game.Screen);
			Assert.Equal(LobbyTutorialState.COMPLETED_INTRO_BUY_SKIN_QUEST, FreshGame.Tutorial.currentLobbyTutorialState);
			Assert.True(game.RunUntil(() => !PopupController<EatMe.Mission.QuestPopupController>.Instance.isPopupShown || TouchScreen.Tap("closeButton") && false, 3f), game.Screen);
			Assert.True(game.RunUntil(() => TouchScreen.Tap("fishParentButton"), 3f), game.Screen);
			Assert.True(game.RunUntil(() => TouchScreen.Tap("CloseBtn"), 3f), game.Screen); // the Piranha's panel, left open
			Assert.True(game.RunUntil(() => game.Screen.Contains("fishSetInfoView:") || TouchScreen.Tap("Piranha") && false, 3f), game.Screen);
			Assert.True(game.RunUntil(() => game.Screen.Contains("[FishIconButton] \"Tap your fish to change its look.\""), 3f), game.Screen);
			Assert.True(TouchScreen.Tap("FishIconButton"), game.Screen);
			Assert.True(game.RunUntil(() => Callout(game).Contains("Skins change how your fish looks.") && game.Screen.Contains("fishSkinPanelView:"), 3f), game.Screen);
			Assert.True(TouchScreen.Tap("Ok"), game.Screen);
			Assert.True(game.RunUntil(() => Callout(game).Contains("Pick a skin."), 3f), game.Screen);
			Assert.True(TouchScreen.Tap("backgroundTap"), game.Screen); // a tip: a tap anywhere closes it
			Assert.Equal(LobbyTutorialState.COMPLETED_CUSTOMIZE_SKIN, FreshGame.Tutorial.currentLobbyTutorialState);

			// replayed from Settings (the match's controls loaded by now), the tutorial moves by touch again; Skip ends it
			Assert.True(TouchScreen.Tap("setting"), game.Screen);
			Assert.True(game.RunUntil(() => TouchScreen.Tap("TutorialButton"), 2f), game.Screen);
			Assert.True(game.RunUntil(() => game.InTutorial && FreshGame.Tutorial.IsPlayingTutorial, 20f), game.Screen);
			Assert.True(game.RunUntil(() =>
			{
				FreshGame.TouchTowardFood();
				return FreshGame.Tutorial.currentState == TutorialState.SPLIT;
			}, 60f), game.Screen);
			Assert.True(game.RunUntil(() => TouchScreen.Tap("Skip"), 2f) && game.RunUntil(() => TouchScreen.Tap("Yes"), 2f), game.Screen);
			Assert.True(game.RunUntil(() => game.InLobby && !FreshGame.Tutorial.IsPlayingTutorial, 20f), game.Screen);
		}

		// Taps the button, as a player does once the lobby's welcome bubble, shown again over it, is tapped away.
		bool TapPastWelcome(string name) => game.RunUntil(() => TouchScreen.Tap(name) || Callout(game).Contains("Welcome to the lobby!") && TouchScreen.Tap("Ok") && false, 5f);

		// What the next start reads: the tutorial saved as completed (so GameLoader loads the game, not the tutorial), and
		// the server gives the tutorial bowl once: a later CM_TUTORIAL_REWARD is answered with slot -1 and no bowl.
		[Fact]
		public void TheCompletedTutorialIsSavedAndItsRewardIsGivenOnce()
		{
			Assert.Equal((int)TutorialState.COMPLETED, PlayerPrefs.GetInt("TutorialStateNew"));
			Assert.True(FreshGame.Tutorial.IsTutorialCompleted);
			Assert.False(FreshGame.Tutorial.IsPlayingTutorial);

			var account = game.Server.FindAccount(NetServer.INSTANCE.AuthServer.AccountId);
			int bowls = account.Slots.Count(s => s.state != FishBowlSlotState.EMPTY);
			string answer = null;
			game.Server.Output = line => { if (line.Contains("out SM_TUTORIAL_REWARD")) answer = line; };
			NetServer.INSTANCE.SendPacket(new CM_TUTORIAL_REWARD());
			Assert.True(game.RunUntil(() => answer != null, 5f));
			game.Server.Output = line => { };
			Assert.EndsWith("slotId=-1", answer);
			Assert.Equal(bowls, account.Slots.Count(s => s.state != FishBowlSlotState.EMPTY));
		}
	}

	[Collection("Engine")]
	public class TutorialSkipJobsTests : IClassFixture<TapToMoveGame>
	{
		readonly TapToMoveGame game;

		public TutorialSkipJobsTests(TapToMoveGame game)
		{
			this.game = game;
		}

		// Skip shows from the split step on; its popup's Yes ends the tutorial in the same lobby, with the tutorial bowl.
		[Fact]
		public void SkipAndYesEndTheTutorialInTheLobbyWithTheTutorialBowl()
		{
			Assert.True(game.RunUntil(() => game.InTutorial && GameStateService.Instance.CurrentState == Calleza.Enums.GameState.LOBBY, 20f), game.Screen);
			Assert.DoesNotContain("[Skip]", game.Screen);
			Assert.True(game.RunUntil(() =>
			{
				FreshGame.TouchTowardFood();
				return FreshGame.Tutorial.currentState == TutorialState.SPLIT;
			}, 60f), game.Screen);

			Assert.True(TouchScreen.Tap("Skip"), game.Screen);
			PlayerLoop.Run(2);
			Assert.Contains("[Yes]", game.Screen);
			Assert.True(TouchScreen.Tap("Yes"), game.Screen);
			Assert.True(game.RunUntil(() => game.InLobby, 20f), game.Screen);

			Assert.DoesNotContain("TutorialPanel", game.Screen);
			Assert.Contains("[playButton]", game.Screen);
			Assert.Equal((int)TutorialState.COMPLETED, PlayerPrefs.GetInt("TutorialStateNew"));
			Assert.Equal(FishBowlRarity.TUTORIAL, FishBowlService.Instance.GetBowlRarityForSlot(0));
		}
	}
}
