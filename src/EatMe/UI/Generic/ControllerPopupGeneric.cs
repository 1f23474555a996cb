/*
 * Holds a disconnection panel inside a generic popup controller, pulsing its no-wifi icon while
 * the panel is active. It also routes confirm and reject presses to single registered callbacks.
 * Confirm hides the popup before invoking its callback, while reject invokes first and then hides.
 */
using System;
using EatMe.Scripts.Util;
using BranoVex.Network;
using BranoVex.Util;
using Calleza.Packets;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using Calleza.Enums;
using EatMe.Scripts.GameData;

namespace EatMe.UI.Generic
{
	public class ControllerPopupGeneric : PopupController<ControllerPopupGeneric>
	{
		private string QuitTextKey = "Button_Quit";
		public GameObject disconnectionPopup;
		public Button ButtonReject;
		public CanvasGroup NoWifiIcon;
		private event Action onConfirm;
		private event Action onReject;

		protected override void Awake()
		{
			base.Awake();
			// The object is forced active after base.Awake so that Update keeps running. The
			// disconnection panel starts hidden.
			gameObject.SetActive(true);
			disconnectionPopup.SetActive(false);
		}

		public override void Disable()
		{
			disconnectionPopup.SetActive(false);
			Hide();
		}

		public void OnPressedConfirm()
		{
			Hide();
			if (onConfirm != null)
			{
				onConfirm();
			}
		}

		public void OnPressedReject()
		{
			if (onReject != null)
			{
				onReject();
			}
			Hide();
		}

		private void SetupText(GenericPopupTextKeys textKeys)
		{
		}

		private void RegisterRejectCallback(Action onClickNo = null)
		{
			// Clearing first replaces any earlier callback instead of stacking it. Passing null
			// leaves no reject action.
			onReject = null;
			if (onClickNo != null)
			{
				onReject += onClickNo;
			}
		}

		private void RegisterOkCallback(Action onClickYes = null)
		{
			// As with reject, clearing first keeps at most one confirm callback, and null leaves
			// none.
			onConfirm = null;
			if (onClickYes != null)
			{
				onConfirm += onClickYes;
			}
		}

		void Update()
		{
			if (disconnectionPopup.activeSelf)
			{
				// The opacity swings between 0.4 and 1 only while the panel is active.
				NoWifiIcon.alpha = Mathf.Lerp(0.4f,1f,Mathf.Abs(Mathf.Sin(Time.time*3f)));
			}
		}

		private enum GenericMessageType
		{
			YesNo,
			Ok,
			OkCancel
		}
	}
}
