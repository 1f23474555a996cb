/*
 * Shows a popup listing the given bonuses. The view is filled before Show, and its close button
 * hides the popup.
 */
using EatMe.Scripts.Util;
using BranoVex.Util;
using UnityEngine;
using EatMe.FishCollection;

namespace EatMe.Popup
{
    public class BonusPopupController : PopupViewController<BonusPopupController, BonusPopupView>
    {
        protected override void Awake()
        {
            base.Awake();
            View.OnCloseClickedEvent += Hide;
        }

        public void ShowBonusPopup(FishBonusInfo[] items)
        {
            View.DisplayBonusPopupView(items);
            Show();
        }
    }
}
