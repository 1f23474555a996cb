/*
 * Offers message and yes/no question popups on a view that has up to three buttons. ShowMessage
 * and ShowQuestion build button data with localized default labels, ShowPopup passes that data to
 * the view and shows the popup, and any close request from the view hides it.
 */
using System;
using EatMe.UI.Generic;
using BranoVex.Util;
using SmartLocalization;

public class GenericPopupController : PopupViewController<GenericPopupController, GenericPopupView>
{
	protected override void Awake()
	{
		base.Awake();

		// Every button click and the close button raise this event, so any press ends with Hide.
		View.OnRequestClosePopupEvent += OnRequestClosePopup;
	}

	public void ShowMessage(string title, string msg, string ok = "", Action action = null)
	{
		// A null or empty ok label falls back to the "OK" key. Only the left slot is used, so the
		// other two buttons are hidden.
		ShowPopup(title, msg,
			new GenericButtonData()
			{
				color = ButtonColor.GREEN,
				text = string.IsNullOrEmpty(ok) ? LanguageManager.Instance.GetTextValue ("OK") : ok,
				callback = action
			}, null, null);
	}

	public void ShowQuestion(string title, string msg, string yes = "", string no = "", Action yesCallback = null, Action noCallback = null)
	{
		// Yes goes to the green left slot and no to the red middle slot. The right slot is null,
		// so it stays hidden.
		ShowPopup(
			title,
			msg,
			new GenericButtonData()
			{
				color = ButtonColor.GREEN,
				text = string.IsNullOrEmpty(yes) ?  LanguageManager.Instance.GetTextValue ("Yes"): yes,
				callback = yesCallback
			},
			new GenericButtonData()
			{
				color = ButtonColor.RED,
				text = string.IsNullOrEmpty(no) ?   LanguageManager.Instance.GetTextValue ("No"): no,
				callback = noCallback
			},
			null);
	}

	public void ShowPopup(string title, string msg, GenericButtonData left, GenericButtonData middle, GenericButtonData right)
	{
		View.DisplayPopup(title, msg, left, middle, right);
		Show();
	}

	void OnRequestClosePopup()
	{
		Hide();
	}
}
