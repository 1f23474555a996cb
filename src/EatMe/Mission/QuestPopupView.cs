/*
 * Shows missions in a popup grid of reusable item views, with one tab for missions that are not
 * fish-specific and one for fish-specific missions. DisplayQuestPopup copies and sorts the
 * missions and picks the tab. It also starts a repeating pulse on the check image while a
 * completed fish-specific mission exists. The tab handlers filter the stored missions, and
 * ShowQuests fills the pooled views in order. Item view events are re-raised as the popup's own
 * events. A claimed view leaves the pool until its removal animation ends, and then it is appended
 * again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EatMe.Config;
using EatMe.Scripts.GameData;
using EatMe.Scripts.UI.Lobby.UIEntities.LobbyQuestButtonUIEntity;
using EatMe.Scripts.Util;
using EatMe.Tournament;
using EatMe.Trophy;
using EatMe.UI.Bubble;
using EatMe.Util;
using BranoVex.Network;
using BranoVex.Util;
using BranoVex.Util.TaskManager;
using Calleza.Packets;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using Debug = BranoVex.Util.Debug;
using EatMe.Tutorial;

namespace EatMe.Mission
{
	public class QuestPopupView : MonoBehaviour, IQuestPopupView
	{
		public Button closeButton;
		public Button screenButton;
		public Text titleText;

		public QuestItemView questItemPrefab;
		public GameObject grid;

		public ToggleButton allQuestBtn;
		public ToggleButton fishQuestBtn;

		public BubbleMsgViewData closePopupBubbleData;

		public GameObject checkImage;
		/// <summary>
		/// ShowCheck flips this on each tick, so the check image alternates between scale 1.1 and
		/// scale 1.
		/// </summary>
		private bool zoomIn = false;

		public event Action<int> OnRequestClaimQuestEvent;
		public event Action OnRequestCloseEvent;
		public event Action OnRequestUpdateMissionsEvent;
		public event Action<LobbyTutorialAction> OnRequestShowTooltipEvent;

		/// <summary>
		/// Pool of created views in grid order. Index i is reused for the i-th shown mission, and
		/// surplus views are deactivated rather than destroyed.
		/// </summary>
		private List<QuestItemView> questItemList = new List<QuestItemView>();
		/// <summary>
		/// Active views left by the last ShowQuests call; this stays null until the first call.
		/// </summary>
		private List<QuestItemView> showingQuestItems;

		private List<Mission> missions;
		private bool showFishQuestsOnly;

		/// <summary>
		/// Repeating pulse task, kept so it can be cancelled before another one is scheduled.
		/// </summary>
		private Task task;

		private bool isFishQuestClaimable = false;

		/// <summary>
		/// Keeps the fish tab open when DisplayQuestPopup runs again. Closing the popup or choosing
		/// the other tab clears it.
		/// </summary>
		private bool isFishTab = false;

		#region Unity Method

		private void Awake()
		{
			questItemList = new List<QuestItemView>();
			closeButton.onClick.AddListener(OnRequestClose);
			screenButton.onClick.AddListener(OnRequestClose);

			allQuestBtn.OnClickedEvent += new Action(OnRequestShowAllQuests);
			fishQuestBtn.OnClickedEvent += new Action(OnRequestShowFishQuest);

			titleText.text = LanguageManager.Instance.GetTextValue("quest_title");
			allQuestBtn.text = LanguageManager.Instance.GetTextValue("quest_all_quests");
			fishQuestBtn.text = LanguageManager.Instance.GetTextValue("quest_fish_quests");
			// No missions are set yet and showFishQuestsOnly is false, so the "all" tab starts out
			// highlighted.
			UpdateToggleButtons();
		}

		#endregion

		#region ToggleButton Action

		private void UpdateToggleButtons()
		{
			allQuestBtn.IsActive = !showFishQuestsOnly;
			fishQuestBtn.IsActive = showFishQuestsOnly;
		}

		// === Button Click Listener
		private void OnRequestShowAllQuests()
		{
			showFishQuestsOnly = false;
			isFishTab = false;
			// This tab shows only missions that are not fish-specific. DisplayQuestPopup must have
			// set missions first, or Where throws on null.
			ShowQuests(missions.Where(quest => !quest.IsFishSpecific).ToArray());
			UpdateToggleButtons();
		}

		private void OnRequestShowFishQuest()
		{ 
			showFishQuestsOnly = true;
			isFishTab = true;
			ShowQuests(missions.Where(quest => quest.IsFishSpecific).ToArray());
			UpdateToggleButtons();
		}
		#endregion

		#region Action

		private void OnRequestClose()
		{
			isFishTab = false;
			if (OnRequestCloseEvent != null)
				OnRequestCloseEvent();
		}

		/// <summary>
		/// The view leaves the pool before the event is raised, so ShowQuests cannot reuse it while
		/// its removal animation plays. If no view has this id, Remove(null) removes nothing.
		/// </summary>
		private void OnRquestClaimQuest(int taskId)
		{
			QuestItemView claimedQuestItem = questItemList.FirstOrDefault(q => q.TaskId == taskId);
			questItemList.Remove(claimedQuestItem);

			if (OnRequestClaimQuestEvent != null)
				OnRequestClaimQuestEvent(taskId);
		}

		private void OnRequestShowTooltip(LobbyTutorialAction action)
		{
			if (OnRequestShowTooltipEvent != null)
				OnRequestShowTooltipEvent(action);
		}

		/// <summary>
		/// Appends the view once its removal animation ends, so a later ShowQuests can reuse it at
		/// the end of the grid.
		/// </summary>
		private void OnRequestUpdateMissions(QuestItemView removedItem)
		{
			questItemList.Add(removedItem);
		}

		#endregion

		#region QuestItemView Method

		/// <summary>
		/// ShowQuests asks for indexes in ascending order. When i reaches Count, the newly created
		/// view is appended at exactly index i.
		/// </summary>
		private QuestItemView GetQuestItemView(int i)
		{
			if ( i < questItemList.Count)
				return questItemList[i];

			return CreateQuestItemView();
		}

		/// <summary>
		/// A non-negative i inserts the view at that pool position; the default of -1 appends it.
		/// </summary>
		private QuestItemView CreateQuestItemView(int i = -1)
		{
			QuestItemView view = GameObjectUtil.InstantiatePrefabInChildren<QuestItemView>(grid, questItemPrefab);
			view.OnClaimClickedEvent += new Action<int>(OnRquestClaimQuest);
			view.OnAwardInfoClickedEvent += new Action<LobbyTutorialAction>(OnRequestShowTooltip);
			view.OnRemoveAnimationCompleteEvent += new Action<QuestItemView>(OnRequestUpdateMissions);

			if (i >= 0)
				questItemList.Insert(i, view);
			else
				questItemList.Add(view);

			return view;
		}

		public void StartNewQuestAnimation()
		{
			if (showingQuestItems != null)
				showingQuestItems.ForEach(item => item.StartNewAnimation());
		}

		#endregion

		public void DisplayQuestPopup(Mission[] quests)
		{
			missions = quests.ToList();
			// Sort keys are completed first, then tutorial, then new. bool.CompareTo puts false
			// before true, so comparing b with a puts true first. For example, with a completed
			// and b not, false.CompareTo(true) gives -1 and a sorts ahead. List.Sort is not
			// stable, so ties may reorder.
			missions.Sort(delegate(Mission a, Mission b) {
				int result = 0;
				// The loop stops at the first key that differs, and result stays 0 only when all
				// three keys are equal.
				for (int i = 0; result == 0 && i < 3; i++)
				{
					switch(i) {
						case 0:
							result = b.Completed.CompareTo(a.Completed);
							break;
						case 1:
							result = b.IsTutorialQuest.CompareTo(a.IsTutorialQuest);
							break;
						case 2:
							result = b.IsNew.CompareTo(a.IsNew);
							break;
					}
				}
				return result;
			});

			// This is true only when at least one mission is completed and every completed mission
			// is fish-specific. The Any check is needed because All returns true on an empty set.
			bool isJustHaveFishQuestClaimable = missions.Where(a => a.Completed == true).All(a => a.IsFishSpecific == true) && missions.Any(a => a.Completed == true);
			// TrueForAll returns true on an empty list, so a popup with no missions opens on the
			// fish tab.
			bool isJustHaveFishQuest = missions.TrueForAll(a => a.IsFishSpecific == true);
			showFishQuestsOnly = isJustHaveFishQuestClaimable || isJustHaveFishQuest;

			isFishQuestClaimable = missions.Any(a => a.Completed == true && a.IsFishSpecific == true);

			UpdateShowFishClaimableCheck();

			Debug.LogFormat("isJustHaveFishQuestClaimable : {0} isJustHaveFishQuest : {1}", isJustHaveFishQuestClaimable, isJustHaveFishQuest);

			// isFishTab keeps the fish tab open even when the rules above would choose the "all"
			// tab.
			if (showFishQuestsOnly || isFishTab)
				OnRequestShowFishQuest();
			else
				OnRequestShowAllQuests();
		}

		protected void UpdateShowFishClaimableCheck()
		{
			checkImage.SetActive(isFishQuestClaimable);

			// Cancels the previous pulse so repeated displays never stack pulse tasks.
			if (this.task != null)
				this.task.Cancel();

			// Runs ShowCheck every 300 units of the task manager. ShowCheck's return value reports
			// whether a fish claim is still pending.
			if(isFishQuestClaimable)
				task = MonoSingleton<UnityTaskManager>.Instance.AddRepetableTask(ShowCheck, 300);
		}

		protected void ShowQuests(Mission[] quests)
		{
			// Loops to the larger of the two counts so surplus views are hidden and missing ones
			// created. With 3 missions and 5 pooled views, indexes 0 to 2 are filled and 3 to 4
			// hidden. With 5 missions and 3 views, indexes 3 and 4 are created.
			for (int i = 0, length = Mathf.Max(quests.Length, questItemList.Count); i < length; i++)
			{
				QuestItemView questItemView = GetQuestItemView(i);
				bool showItem = i < quests.Length;
				questItemView.gameObject.SetActive(showItem);
				if (showItem)
					questItemView.UpdateQuestItem(quests[i]);
			}

			// StartNewQuestAnimation uses this snapshot.
			showingQuestItems = questItemList.Where(item => item.gameObject.activeSelf).ToList();
		}

		/// <summary>
		/// The first two states target the first pooled view, so the pool must be non-empty or
		/// indexing throws. The other quest states search for a matching view, and
		/// CLOSE_QUEST_POPUP forces a click on the close button. Otherwise, or when no match is
		/// found, the result is null.
		/// </summary>
		public LobbyTutorialAction GetLobbyTutorialAction(LobbyTutorialState state)
		{
			
			switch (state) {
			case LobbyTutorialState.INTRO_QUEST:
			case LobbyTutorialState.TAP_QUEST_CLIAM_REWARD:
				return questItemList [0].GetLobbyTutorialAction (state);
			case LobbyTutorialState.INTRO_QUEST_1:
				QuestItemView completeEvoQuestItem = questItemList.FirstOrDefault (q=> q.IsCompleteEvoTutorialQuest);
				if (completeEvoQuestItem != null)
					return completeEvoQuestItem.GetLobbyTutorialAction (state);
				break;
			case LobbyTutorialState.INTRO_QUEST_2:
				QuestItemView provingGrounds1QuestItem = questItemList.FirstOrDefault (q => q.IsProvingGrounds1);
				if (provingGrounds1QuestItem != null)
					return provingGrounds1QuestItem.GetLobbyTutorialAction (state);
				break;
			case LobbyTutorialState.INTRO_BUY_SKIN_QUEST:
				QuestItemView skinQuestItem = questItemList.FirstOrDefault (q => q.IsBuySkinQuest);
				if (skinQuestItem != null)
					return skinQuestItem.GetLobbyTutorialAction (state);
				break;
			case LobbyTutorialState.CLOSE_QUEST_POPUP:
				return new LobbyTutorialAction (LobbyTutorialActionType.FORCE_CLICK, closePopupBubbleData, state, closeButton);
			}
			return null;
		}

		/// <summary>
		/// Each call starts a 0.3 scale tween in the direction opposite to the last one.
		/// </summary>
		private bool ShowCheck()
		{
			if (zoomIn)
			{
				iTween.ScaleTo(checkImage, iTween.Hash("scale",Vector3.one * 1.1f,
					"easetype", iTween.EaseType.easeOutBack,
					"time", 0.3f));
				zoomIn = false;
			}
			else
			{
				iTween.ScaleTo(checkImage, iTween.Hash("scale",Vector3.one,
					"easetype", iTween.EaseType.easeInBack,
					"time", 0.3f));
				zoomIn = true;
			}

			return isFishQuestClaimable;
		}

		/// <summary>
		/// This hides MonoBehaviour.StopAllCoroutines. A call through a QuestPopupView reference
		/// stops movement on every pooled view, hidden ones included, and leaves this component's
		/// coroutines running.
		/// </summary>
		public void StopAllCoroutines()
		{
			questItemList.ForEach(item => item.StopMovement());
		}
	}
}
