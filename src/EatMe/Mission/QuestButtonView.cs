/*
 * A lobby button that opens quests once the player has played enough battles; until then it shows
 * a greyed look, a lock and a tooltip with the battles left. The owner calls UpdateButtonEnable
 * with the battle count, which sets the unlocked flag. UpdateQuestButton and
 * GetLobbyTutorialAction both read that flag, so their results change with it. A repeating task
 * makes the check icon pulse while there are quests to claim.
 */
using System;
using UnityEngine;
using BranoVex.Util;
using BranoVex.Util.TaskManager;
using UnityEngine.UI;
using Calleza.Enums;
using EatMe.Config;
using EatMe.Mission;
using SmartLocalization;
using EatMe.Scripts.Util;
using EatMe.Tutorial;
using EatMe.UI.Bubble;
using Debug = UnityEngine.Debug;


namespace EatMe.Mission
{
	public class QuestButtonView : MonoBehaviour, IGetLobbyTutorialAction
	{
		public event Action OnQuestButtonClickedEvent;

		public Button questButton;

		public Image head;
		public Image bubble;
		public Image newIcon;
		public Image checkIcon;
		public Image lockImage;
		public Image tag;

		public Text questTitle;

		public BubbleMsgViewData bubbleViewData;

		/// <summary>
		/// Written only by UpdateButtonEnable, so the button counts as locked until that is first
		/// called.
		/// </summary>
		private bool IsUnlockedPage;

		private int unlockRemain;
		private int unlockRequire;

		private MaskableGraphic[] mask;

		private void Awake()
		{
			questButton.onClick.AddListener(OnQuestButtonClicked);
			questTitle.text = LanguageManager.Instance.GetTextValue("Button_Quest").ToUpper();

			// Runs while still locked, so the bubble stays hidden and the button stays clickable.
			UpdateQuestButton(false, false, false);
			SetUnlockRequire(MonoSingleton<ConfigService>.Instance.GetConfigInt(ConfigNames.BATTLE_COUNT_TO_UNLOCK_QUEST));

			// These graphics are tinted grey while locked and white once unlocked.
			mask = new MaskableGraphic[] { head, tag, questTitle };

			bubble.gameObject.SetActive(false);
		}

		private void OnQuestButtonClicked()
		{
			if (IsUnlockedPage)
			{
				if (OnQuestButtonClickedEvent != null)
				{
					OnQuestButtonClickedEvent();
				}
			}
			else
			{
				ShowTooltip();
			}
		}

		public void UpdateQuestButton(bool isEmpty, bool HasNewQuest, bool HasQuestsToClaim)
		{
			bubble.gameObject.SetActive(IsUnlockedPage && (HasNewQuest || HasQuestsToClaim));
			// A locked button stays clickable so tapping it can show the unlock tooltip; an
			// unlocked button is disabled only when there are no quests.
			questButton.interactable = !isEmpty || !IsUnlockedPage;
			// The check icon takes priority: the new icon shows only when nothing is waiting to be
			// claimed.
			newIcon.gameObject.SetActive(HasNewQuest && !HasQuestsToClaim);
			checkIcon.gameObject.SetActive(HasQuestsToClaim);

			StartCheckAnimation(HasQuestsToClaim);
		}

		public LobbyTutorialAction GetLobbyTutorialAction(LobbyTutorialState state)
		{
			if (IsUnlockedPage)
			{
				switch (state)
				{
				case LobbyTutorialState.TAP_QUEST_TO_COLLECT:
				case LobbyTutorialState.TAP_QUEST_CLIAM_REWARD:
				case LobbyTutorialState.TAP_QUEST_TO_LEARN:
					{
						// All three quest tutorial steps force a click on this button; any other
						// state, or a locked button, gets null.
						return new LobbyTutorialAction(LobbyTutorialActionType.FORCE_CLICK, bubbleViewData, state, questButton);
					}
				}
			}
			else
			{
				Debug.LogFormat("== Trying to GetLobbyTutorialAction of QuestButton but it is still locked. {0}", state);
			}

			return null;
		}

		#region Load & Set UI related
		private bool zoomIn = true;
		private void ShowTooltip()
		{
			LobbyTutorialAction action = new LobbyTutorialAction(LobbyTutorialActionType.TOOLTIP, bubbleViewData, LobbyTutorialState.QUEST_TOOLTIP, null);
			Singleton<TooltipService>.Instance.ShowTooltip(action, unlockRemain);
		}

		bool checkAnimationFlag;
		Task task;
		public void StartCheckAnimation(bool flag)
		{
			checkAnimationFlag = flag;
			checkIcon.gameObject.SetActive(checkAnimationFlag);
			// Cancelling the old task first keeps only one pulse task running, even when this is
			// called again and again.
			if (task != null) task.Cancel();
			if (checkAnimationFlag) {
				task = MonoSingleton<UnityTaskManager>.Instance.AddRepetableTask (ShowCheck, 300, false);
			}
		}

		bool ShowCheck()
		{
			// Each call flips between scaling up to 1.25 and back to 1 over 0.3 seconds, so two
			// calls make one pulse.
			if (zoomIn) {
				iTween.ScaleTo (checkIcon.gameObject, iTween.Hash ("scale", Vector3.one*1.25f, "easetype", iTween.EaseType.easeOutBack, "time", 0.3f));
				zoomIn = false;
			} else {
				iTween.ScaleTo (checkIcon.gameObject, iTween.Hash ("scale", Vector3.one, "easetype", iTween.EaseType.easeInBack, "time", 0.3f));
				zoomIn = true;
			}
			// Reports the current flag, which is false once StartCheckAnimation(false) has run.
			return checkAnimationFlag;
		}

		private void SetUnlockRequire(int require)
		{
			this.unlockRequire = require;
		}

		public void UpdateButtonEnable(int currentCount)
		{
			// Example: require 3 and count 1 give 2 remaining and a locked button; a count of 3 or
			// more unlocks it, and remaining drops to 0 or below.
			unlockRemain = unlockRequire - currentCount;
			IsUnlockedPage = currentCount >= unlockRequire;

			lockImage.gameObject.SetActive(!IsUnlockedPage);
			foreach (MaskableGraphic m in mask)
			{
				m.color = IsUnlockedPage ? Color.white : Color.gray;
			}

		}
		#endregion
	}
}
