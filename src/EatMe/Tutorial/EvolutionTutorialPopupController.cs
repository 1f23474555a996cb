/*
 * Drives the evolution tutorial popup: the view is filled with evolution info read from
 * FishCollectionService just before the base Show runs, and the view's close request is wired to
 * Hide once in Awake.
 */
using UnityEngine;
using BranoVex.Util;
using EatMe.FishCollection;

namespace EatMe.Tutorial
{
    public class EvolutionTutorialPopupController : PopupViewController<EvolutionTutorialPopupController, IEvolutionTutorialPopupView>
    {
        protected override void Awake()
        {
            base.Awake();
            View.OnRequestClosePopupEvent += Hide;
        }

        public override void Show()
        {
            View.Show(Singleton<FishCollectionService>.Instance.GetCollectedFish(0).GetEvolutionInfo(1));
            base.Show();
        }
    }
}
