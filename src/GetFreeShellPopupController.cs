/*
 * Popup controller offering free currency through a rewarded video or the Tapjoy offer wall. Awake
 * subscribes to the view's events and shows the popup right away. Each choice starts the ad or
 * wall and then hides the popup.
 */
using UnityEngine;
using SmartLocalization;
using BranoVex.Util;
using EatMe.Ads;
using EatMe.Scripts.Util;
using EatMe.Shop;
using EatMe.Tapjoy;

public class GetFreeShellPopupController : PopupViewController<GetFreeShellPopupController, GetFreeShellPopupView> {

	protected override void Awake () {
		base.Awake ();

		View.OnVideoClicked += VideoAdRequested;
		View.OnTapjoyClicked += ShowTapjoyOfferWall;
		View.OnCloseClicked += Hide;
		Show ();
	}

	public override void Show () {
		base.Show ();

		// Video availability is re-read on every Show, so the button reflects the current ad
		// state.
		View.SetVideoAvailable(AdsService.Instance.RewardableVideoAdReady);
	}

	void VideoAdRequested() {
		// The watched-video event reaches ShopService only through the success callback, not when
		// the ad is requested.
		AdsService.Instance.ShowRewardableVideoAd (OnSuccessfullyShownVideoAd);
		Hide ();
	}

	void OnSuccessfullyShownVideoAd() {
		ShopService.Instance.SendSuccessfulVideoAdWatchedEvent ();
	}

	void ShowTapjoyOfferWall() {
		TapjoyService.Instance.ShowOfferWall ();
		Hide ();
	}
}
