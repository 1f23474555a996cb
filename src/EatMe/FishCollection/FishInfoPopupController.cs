/*
 * Passes a fish set's statistics items to the popup view and then shows the popup; the view's
 * close request hides it.
 */
using BranoVex.Util;
using UnityEngine;

namespace EatMe.FishCollection
{
    public class FishInfoPopupController : PopupViewController<FishInfoPopupController, FishInfoPopupView>
    {
        protected override void Awake() {
            base.Awake();
            View.OnRequestCloseEvent += Hide;
        }
        
        public void ShowFishInfoPopup(FishSet fishSetSet) {
            View.DisplayFishInfoView(fishSetSet.FishStats.GetFishStatisticsItems());
            Show();
        }
    }
}
