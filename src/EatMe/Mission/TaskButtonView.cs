/*
 * Shows the lobby's task button, which stays locked until the player has played a configured
 * number of battles. Awake wires the click handler, sets the localized label, gathers the graphics
 * to tint and reads the threshold from config. Until UpdateButtonEnable is called with a count at
 * or above that threshold, IsUnlockedPage stays false. While it is false, clicks show a tooltip
 * with the remaining count instead of raising OnTaskButtonClickedEvent.
 */
using System;
using EatMe.Config;
using EatMe.Scripts.Util;
using EatMe.Tutorial;
using EatMe.UI.Bubble;
using BranoVex.Util;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.Mission
{
	public class TaskButtonView : MonoBehaviour {
		public Image icon;
		public Image tag;

		public Image lockImage;
		public Text taskText;
		public Button taskButton;

		public BubbleMsgViewData bubbleData;

		public event Action OnTaskButtonClickedEvent;

		private bool IsUnlockedPage;
		private int unlockRemain;
		private int unlockRequire;

		private MaskableGraphic[] mask;

		private void Awake()
		{
			taskButton.onClick.AddListener(OnTaskButtonClicled);
			taskText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Button_Task");
			// These three graphics are tinted white or gray by UpdateButtonEnable; lockImage is
			// shown or hidden instead.
			mask = new MaskableGraphic[] { icon, tag, taskText };
			SetUnlockRequire(MonoSingleton<ConfigService>.Instance.GetConfigInt(ConfigNames.BATTLE_COUNT_TO_UNLOCK_TASK));
		}

		void OnTaskButtonClicled()
		{
			if (IsUnlockedPage)
			{
				// With no subscriber, an unlocked click does nothing.
				if (OnTaskButtonClickedEvent != null)
				{
					OnTaskButtonClickedEvent();
				}
			}
			else
			{
				ShowTooltip();
			}
		}

		void ShowTooltip()
		{
			LobbyTutorialAction action = new LobbyTutorialAction(LobbyTutorialActionType.TOOLTIP, bubbleData, LobbyTutorialState.DAILYTASK_TOOLTIP);
			Singleton<TooltipService>.Instance.ShowTooltip(action, unlockRemain);
		}

		private void SetUnlockRequire(int require)
		{
			unlockRequire = require;
		}

		public void UpdateTaskButton(bool isAllTaskCompleted)
		{
			// A non-interactable button raises no clicks, so neither the event nor the tooltip
			// fires once every task is done.
			taskButton.interactable = !isAllTaskCompleted;
		}

		public void UpdateButtonEnable(int currentCount)
		{
			// With a requirement of 5, a count of 3 gives a remainder of 2 and a locked, gray
			// button; a count of 7 gives -2 and unlocks it.
			unlockRemain = unlockRequire - currentCount;
			IsUnlockedPage = currentCount >= unlockRequire;
			lockImage.gameObject.SetActive(!IsUnlockedPage);
			foreach (MaskableGraphic graphic in mask)
			{
				graphic.color = IsUnlockedPage ? Color.white : Color.gray;
			}
		}
	}
}
