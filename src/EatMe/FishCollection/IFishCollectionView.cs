using System;
using BranoVex.Util;
using EatMe.Tutorial;
using UnityEngine;

namespace EatMe.FishCollection
{
    public interface IFishCollectionView : IView, IGetLobbyTutorialAction
    {
        event Action<int> OnUpdateSelectedFishEvent;
        event Action<sbyte, sbyte> OnEvloveFishIconClickedEvent;
        event Action<sbyte, sbyte> OnCollectEvloveFishClickedEvent;
        event Action<sbyte, sbyte> OnRequestEquipSkinEvent;
        event Action<sbyte, sbyte> OnRequestBuySkinEvent;
        event Action OnCenterItemMoveTweenCompletedEvent;
        event Action OnBackClickedEvent;
        IFishSetInfoView FishSetInfoView { get; }
        Transform FishSetParentTransform { get; }
        Transform ViewTransform { get; }
        void InitializeFishSetsScrollview();
        bool IsItemAlreadyCenter(int fishId);
        void SetActive(bool active);
        void SetGridActive(bool active);
        void SetParent(Transform parent);
        void SetSelectedFish(int fishId);
        void UpdateEvolutionPanelView(FishSet fishSet);
        void UpdateTopBarEvolutionsCount(int collectedEvolutions, int totalEvolutions);
    }
}
