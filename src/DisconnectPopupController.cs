/*
 * Shows and hides the disconnection popup through the base popup controller and logs each change.
 * Hide does nothing unless the popup is currently shown, so repeated hides neither log nor rerun
 * base hiding.
 */
using BranoVex.Util;
using EatMe.UI.Generic;
using BranoVex.Network;
using EatMe.GameState;
using EatMe.Scripts.Util;
using UnityEngine;
using SmartLocalization;
using UnityEngine.UI;

public class DisconnectPopupController : PopupViewController<DisconnectPopupController, DisconnectPopupView>
{
	public override void Show()
	{
		base.Show();
		BranoVex.Util.Debug.Log("Show disconnection popup");
	}


	public override void Hide()
	{

		if (isPopupShown)
		{
			base.Hide();
			BranoVex.Util.Debug.Log("Hide disconnection popup");
		}
	}
}
