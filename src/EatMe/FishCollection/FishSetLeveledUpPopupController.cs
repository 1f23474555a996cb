/*
 * Plays the level-up sound, fills the popup view with the given fish set's data, and then shows
 * the popup; closing is wired to the view's close request.
 */
using EatMe.Scripts.Util;
using BranoVex.Audio;

namespace EatMe.FishCollection
{
    public class FishSetLeveledUpPopupController : BranoVex.Util.PopupViewController<FishSetLeveledUpPopupController, IFishSetLeveledUpPopupView>
    {
        protected override void Awake()
        {
            base.Awake();

            // Hide runs only when the view raises its close request.
            View.OnRequestCloseEvent += Hide;
        }

        public void Show(FishSet fishSet)
        {
            MonoSingleton<AudioService>.Instance.PlaySound(Sound.Levelup);
            // The view is populated before base.Show so the popup opens with the new data.
            View.UpdateFishSetData(fishSet);
            base.Show();
        }
    }
}
