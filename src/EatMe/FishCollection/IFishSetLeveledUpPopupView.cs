using System;
using BranoVex.Util;

namespace EatMe.FishCollection
{
    public interface IFishSetLeveledUpPopupView : IView
    {
        event Action OnRequestCloseEvent;
        void UpdateFishSetData(FishSet collection);
    }
}
