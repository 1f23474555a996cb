using System;
using EatMe.Tutorial;
using EatMe.UI.Bubble;
using EatMe.Util;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.Mission
{
	// One quest (or daily / weekly task) row: name, description, progress, reward and the claim button.
	public class QuestItemView : MonoBehaviour
	{
		private const float REMOVE_ANIMATION_TIME = 0.3f;

		public Text nameText;
		public Text descriptionText;
		public Text progressText;
		public Image progressBar;
		public Button claimButton;
		public Button awardInfoButton;
		public GameObject newIcon;
		public RewardImageView rewardImage;
		public BubbleMsgViewData bubbleData;

		public event Action<int> OnClaimClickedEvent;
		public event Action<LobbyTutorialAction> OnAwardInfoClickedEvent;
		public event Action<QuestItemView> OnRemoveAnimationCompleteEvent;

		private Mission mission;

		public int TaskId
		{
			get { return mission != null ? mission.TaskId : -1; }
		}

		public bool IsBuySkinQuest
		{
			get { return mission != null && mission.IsBuySkinQuest; }
		}

		public bool IsCompleteEvoTutorialQuest
		{
			get { return mission != null && mission.IsCompleteEvoTutorialQuest; }
		}

		public bool IsProvingGrounds1
		{
			get { return mission != null && mission.IsProvingGrounds1; }
		}

		private void Awake()
		{
			claimButton.onClick.AddListener(OnClaimClicked);
			awardInfoButton.onClick.AddListener(OnAwardInfoClicked);
		}

		public void UpdateQuestItem(Mission quest)
		{
			mission = quest;
			transform.localPosition = new Vector3(0f, transform.localPosition.y, transform.localPosition.z);
			nameText.text = quest.TaskName;
			descriptionText.text = quest.TaskDescription;
			progressText.text = string.Format("{0}/{1}", Mathf.Max(0, quest.Progress), quest.MaxProgress);
			progressBar.fillAmount = quest.MaxProgress > 0 ? Mathf.Clamp01((float)quest.Progress / quest.MaxProgress) : 0f;
			claimButton.gameObject.SetActive(quest.Completed && !quest.HasClaimed);
			newIcon.SetActive(quest.IsNew);
			if (quest.Reward != null)
				rewardImage.SetRewardData(quest.Reward);
		}

		public void StartNewAnimation()
		{
			if (mission != null && mission.IsNew)
				iTween.ScaleTo(newIcon, iTween.Hash("scale", Vector3.one * 1.2f, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
		}

		public void StopMovement()
		{
			iTween.Stop(gameObject);
			iTween.Stop(newIcon);
		}

		public LobbyTutorialAction GetLobbyTutorialAction(LobbyTutorialState state)
		{
			if (state == LobbyTutorialState.TAP_QUEST_CLIAM_REWARD)
				return new LobbyTutorialAction(LobbyTutorialActionType.FORCE_CLICK, bubbleData, state, claimButton);

			return new LobbyTutorialAction(LobbyTutorialActionType.FORCE_INTRO, bubbleData, state);
		}

		private void OnClaimClicked()
		{
			int taskId = TaskId;
			claimButton.gameObject.SetActive(false);
			if (OnClaimClickedEvent != null)
				OnClaimClickedEvent(taskId);

			iTween.MoveTo(gameObject, iTween.Hash("position", transform.localPosition + Vector3.left * Screen.width, "islocal", true,
				"time", REMOVE_ANIMATION_TIME, "oncomplete", new Action(OnRemoveAnimationCompleted)));
		}

		private void OnRemoveAnimationCompleted()
		{
			gameObject.SetActive(false);
			if (OnRemoveAnimationCompleteEvent != null)
				OnRemoveAnimationCompleteEvent(this);
		}

		private void OnAwardInfoClicked()
		{
			if (mission != null && OnAwardInfoClickedEvent != null)
				OnAwardInfoClickedEvent(new LobbyTutorialAction(bubbleData, mission.ToolTipText));
		}
	}
}
