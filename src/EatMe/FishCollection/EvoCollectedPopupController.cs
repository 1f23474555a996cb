/*
 * Plays the level-up sound, passes fish type, evolution and skin to the view, then shows the
 * popup. A close request from the view hides it.
 */
using BranoVex.Util;
using UnityEngine;
using EatMe.FishCollection;
using BranoVex.Audio;
using EatMe.Scripts.Util;

namespace EatMe.FishCollection
{
    public class EvoCollectedPopupController : PopupViewController<EvoCollectedPopupController, EvoCollectedPopupView>
    {
        protected override void Awake()
        {
            base.Awake();
            View.OnRequestCloseEvent += Hide;
        }

        public void Show(sbyte type, sbyte evo, int skin = 0)
        {
            MonoSingleton<AudioService>.Instance.PlaySound(Sound.Levelup);
            View.UpdateFishSetData((Character.FishType)type, evo, skin);
            base.Show();
        }
    }
}
