using System;
using BranoVex.Util;
using Calleza.Enums;
using EatMe.Scripts.UI.Lobby.UIEntities.LobbyQuestButtonUIEntity;
using EatMe.Tutorial;

namespace EatMe.Mission
{
	// The quest list popup: shows the unclaimed quests, claims one on request and runs the quest steps of the lobby tutorial.
	public class QuestPopupController : PopupViewController<QuestPopupController, IQuestPopupView>
	{
		public event Action<int> OnRequestClaimQuest;
		public event Action OnClosedEvent;

		private LobbyTutorialActionController tutorial;
		private LobbyTutorialState tutorialState = LobbyTutorialState.ERROR;

		protected override void Awake()
		{
			base.Awake();
			View.OnRequestClaimQuestEvent += OnRequestClaimQuestClicked;
			View.OnRequestCloseEvent += Hide;
			View.OnRequestShowTooltipEvent += action => Singleton<TooltipService>.Instance.ShowTooltip(action);
		}

		public override void Show()
		{
			base.Show();
			View.DisplayQuestPopup(Singleton<MissionService>.Instance.GetQuestMisions());
			View.StartNewQuestAnimation();
			StartLobbyTutorial();
		}

		public override void Hide()
		{
			bool wasShown = isPopupShown;
			View.StopAllCoroutines();
			base.Hide();
			if (wasShown && OnClosedEvent != null)
				OnClosedEvent();
		}

		// Opens by itself (through the popup queue) only to show quests the player has not seen yet.
		public new void QueueShow()
		{
			if (Singleton<TutorialStateService>.Instance.IsLobbyTutorialCompleted && Singleton<MissionService>.Instance.HasNewQuests())
				base.QueueShow();
		}

		private void OnRequestClaimQuestClicked(int questId)
		{
			if (OnRequestClaimQuest != null)
				OnRequestClaimQuest(questId);
		}

		private void StartLobbyTutorial()
		{
			MissionService missions = Singleton<MissionService>.Instance;
			LobbyTutorialState state = Singleton<TutorialStateService>.Instance.currentLobbyTutorialState;
			Mission provingGrounds = missions.GetTutorialQuest(TutorialQuestType.PROVING_GROUNDS_I);
			if (missions.GetQuestMisions().Length == 0)
				return;

			// the first quest's introduction, until it is completed: the Battle page's callout that leads here saves no state
			if (state < LobbyTutorialState.COMPLETED_QUEST_INTRO_TUTORIAL && provingGrounds != null && !provingGrounds.Completed)
			{
				ShowLobbyTutorial(LobbyTutorialState.INTRO_QUEST);
			}
			else if (state < LobbyTutorialState.TAP_QUEST_CLIAM_REWARD && provingGrounds != null && provingGrounds.Completed)
			{
				ShowLobbyTutorial(LobbyTutorialState.TAP_QUEST_CLIAM_REWARD);
			}
			else if (state >= LobbyTutorialState.COMPLETED_HATCH_TUTORIAL && state < LobbyTutorialState.COMPLETED_INTRO_BUY_SKIN_QUEST
				&& missions.HasBuySkinQuest())
			{
				ShowLobbyTutorial(LobbyTutorialState.INTRO_BUY_SKIN_QUEST);
			}
		}

		private void ShowLobbyTutorial(LobbyTutorialState state)
		{
			tutorialState = state;
			LobbyTutorialAction action = View.GetLobbyTutorialAction(state);
			if (action == null)
			{
				OnTutorialActionDone();
				return;
			}

			if (tutorial == null)
			{
				tutorial = new LobbyTutorialActionController(action);
				tutorial.OnActionDoneEvent += OnTutorialActionDone;
			}
			tutorial.Show(action);
		}

		private void OnTutorialActionDone()
		{
			switch (tutorialState)
			{
				case LobbyTutorialState.INTRO_QUEST:
				case LobbyTutorialState.INTRO_QUEST_1:
				case LobbyTutorialState.INTRO_QUEST_2:
					ShowLobbyTutorial(tutorialState + 1);
					return;
				case LobbyTutorialState.CLOSE_QUEST_POPUP:
					Singleton<TutorialStateService>.Instance.FinishLobbyQuestIntroTutorial();
					break;
				case LobbyTutorialState.TAP_QUEST_CLIAM_REWARD:
					Singleton<TutorialStateService>.Instance.ClickedCliamQuestRewardTutorial();
					break;
				case LobbyTutorialState.INTRO_BUY_SKIN_QUEST:
					Singleton<TutorialStateService>.Instance.FinishIntroBuySkinQuest();
					break;
			}
			tutorialState = LobbyTutorialState.ERROR;
		}
	}
}
