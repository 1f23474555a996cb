/*
 * Connects one fish set view to outside listeners: each of the view's four request events is
 * raised again with the same fish id. The controller also tracks the current FishSet, so the view
 * redraws whenever that set reports an update. Initialize has to run first, since it sets up the
 * base controller, parents the view and subscribes to the view's events.
 */
using Calleza.Enums;
using Calleza.Packets;
using System;

using EatMe.GameData;
using EatMe.FishCollection;
using BranoVex.Util;
using UnityEngine;

public class FishSetController : Controller<IFishSetView>
{
    public event Action<int> OnRequestFishSetInfoPopupEvent;
    public event Action<int> OnRequestSelectFishSetEvent;
    public event Action<int> OnRequestCollectFishSetEvent;
    public event Action<int> OnRequestUpdateFishSetByIdEvent;

    public FishSet FishSet { get; private set; }

    public void Initialize(Transform parent)
    {
        base.Initialize();
        View.SetParent(parent);
        RegisterCallbacks();
    }

    private void RegisterCallbacks()
    {
        View.OnRequestCollectFishSetEvent += OnRequestCollectFishSet;
        View.OnRequestFishSetInfoPopupEvent += OnRequestFishSetInfoPopup;
        View.OnRequestSelectFishSetEvent += OnRequestSelectFishSet;
        View.OnRequestUpdateFishSetByIdEvent += OnRequestUpdateFishSetById;
    }

    public void UpdateFishCardDataController(FishSet fishSet)
    {
        // The old set is unsubscribed so that only the current set triggers redraws; the argument
        // must not be null, because it is subscribed to at once.
        if (FishSet != null)
        {
            FishSet.OnUpdated -= OnFishSetUpdated;
        }
        FishSet = fishSet;
        FishSet.OnUpdated += OnFishSetUpdated;
        View.UpdateFishSetController(FishSet);
    }

    public void SetSelected(bool selected)
    {
        View.UpdateFishSetSelected(selected);
    }

    private void OnRequestCollectFishSet(int fishId)
    {
        // Each handler raises its event again only when something is subscribed, so unheard
        // requests are dropped.
        if (OnRequestCollectFishSetEvent != null) OnRequestCollectFishSetEvent(fishId);
    }

    private void OnRequestFishSetInfoPopup(int fishId)
    {
        if (OnRequestFishSetInfoPopupEvent != null) OnRequestFishSetInfoPopupEvent(fishId);
    }

    private void OnRequestSelectFishSet(int fishId)
    {
        if (OnRequestSelectFishSetEvent != null) OnRequestSelectFishSetEvent(fishId);
    }

    private void OnRequestUpdateFishSetById(int fishId)
    {
        if (OnRequestUpdateFishSetByIdEvent != null) OnRequestUpdateFishSetByIdEvent(fishId);
    }

    private void OnFishSetUpdated()
    {
        // Redraws from the stored set, which the last UpdateFishCardDataController call set.
        View.UpdateFishSetController(FishSet);
    }

}
