/*
 * Fills a reward popup's title, message and OK label from localized strings, formatting the reward
 * numbers into the message. ShowGainRewardPopup sets the title and button through Localization and
 * then the message, while ShowAchievementRewardPopup sets all three itself from different keys.
 * Neither method calls Show, so the popup has to be displayed separately.
 */
using System;
using Calleza.Packets;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using BranoVex.Util;

[Obsolete]
public class ControllerPopupGainReward : PopupController<ControllerPopupGainReward>
{
	public Text TextMessage;
	public Text TextTitle;
	public Text TextOK;
	public Button ButtonOK;

	protected override void Awake()
	{
		ButtonOK.onClick.AddListener(Hide);

		base.Awake();
	}

	public void ShowGainRewardPopup (int reward)
	{
		Localization();

		// The localized text is used as a format string with reward as argument 0, so a text
		// containing {0} shows, for example, 50 in its place.
		TextMessage.text = string.Format(LanguageManager.Instance.GetTextValue ("GainRewardPopupMessage"), reward);
	}

	public void ShowAchievementRewardPopup (int completedAchievement, int reward)
	{
		TextTitle.text = LanguageManager.Instance.GetTextValue("GenericAcheivementReward_Title");
		// completedAchievement fills placeholder {0} and reward fills {1}.
		TextMessage.text = string.Format(LanguageManager.Instance.GetTextValue("GenericAcheivementReward_Message"), completedAchievement, reward);
		TextOK.text = LanguageManager.Instance.GetTextValue("Button_Ok");
	}

	private void Localization ()
	{
		TextTitle.text = LanguageManager.Instance.GetTextValue ("GainRewardPopupTitle");
		TextOK.text = LanguageManager.Instance.GetTextValue ("Button_Ok");
	}
}
