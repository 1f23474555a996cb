using System;
using BranoVex.Util;
using UnityEngine;

namespace EatMe.FishCollection
{
    public interface IFishSetView : IView
    {
        event Action<int> OnRequestFishSetInfoPopupEvent;
        event Action<int> OnRequestSelectFishSetEvent;
        event Action<int> OnRequestCollectFishSetEvent;
        event Action<int> OnRequestUpdateFishSetByIdEvent;
        void SetParent(Transform parent);
        void UpdateFishSetController(FishSet fishSetSet);
        void UpdateFishSetSelected(bool selected);
    }
}
