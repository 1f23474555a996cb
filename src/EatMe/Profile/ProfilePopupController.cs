/*
 * Popup controller that hides when its view requests closing, and whose Show overload fills the
 * view with player info and stats before displaying it.
 */
using EatMe.Profile;
using EatMe.Scripts.Util;
using BranoVex.Network;
using BranoVex.Util;
using Calleza.Enums;
using Calleza.Packets;
using UnityEngine;
using UnityEngine.UI;
using EatMe.Analytics;
using SmartLocalization;
using TMPro;

namespace EatMe.Profile
{
	public class ProfilePopupController : PopupViewController<ProfilePopupController, IProfilePopupView>
	{

		protected override void Awake()
		{
			base.Awake();
            View.OnRequestClose += Hide;
        }

        internal void Show(EMPublicPlayerInfoPD publicInfo, EatMePlayerStatsPD stats)
        {
            // Data is set on the view before the popup becomes visible.
            View.SetProfileData(publicInfo, stats);
            Show();
        }
	}
}
