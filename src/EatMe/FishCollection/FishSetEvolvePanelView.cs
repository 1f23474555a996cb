/*
 * Shows a fish set's evolution stages as a grid of item views and turns each item's clicks into
 * events that carry the set's fish id and the clicked evolution. UpdateFishSet moves the OnUpdated
 * subscription to the given set, so any later update of that set redraws the grid. Each item is
 * filled with its evolution info and the set's active skin id.
 */
using EatMe.Tutorial;
using Calleza.Packets;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.FishCollection
{
    public class FishSetEvolvePanelView : GridView<FishSetEvolveView, SM_FISH_EVOLUTION_INFO>, IGetLobbyTutorialAction
    {
        public Image evoluteArrow;
        FishSet fishSet;

        public event Action<sbyte, sbyte> OnEvloveFishIconClickedEvent;
        public event Action<sbyte, sbyte> OnCollectEvloveFishClickedEvent;

        public void UpdateFishSet(FishSet fishSet)
        {
            // The previous set is unsubscribed first so that its updates stop redrawing this
            // panel; the new set must not be null, because it is subscribed to and read directly.
            if(this.fishSet != null)
            {
                this.fishSet.OnUpdated -= OnFishSetUpdated;
            }
            this.fishSet = fishSet;
            this.fishSet.OnUpdated += OnFishSetUpdated;
            UpdateGrid(fishSet.Evolutions);
        }

        protected void OnFishSetUpdated()
        {
            // Passing the same set back removes the handler and adds it again, so it stays
            // attached once and the grid is rebuilt from the set's current evolutions.
            UpdateFishSet(fishSet);
        }

        protected override void UpdateItem(FishSetEvolveView item, SM_FISH_EVOLUTION_INFO data)
        {
            item.SetFishData(data, fishSet.ActiveSkinId);
        }

        protected override void RegisterEvents(FishSetEvolveView item)
        {
            item.OnEvloveFishIconClickedEvent += OnEvloveFishIconClicked;
            item.OnCollectEvloveFishClickedEvent += OnCollectEvloveFishClicked;
        }

        protected override void UpdateGrid(SM_FISH_EVOLUTION_INFO[] arr)
        {
            // The arrow shows only when there are more than two evolutions: three stages show it,
            // two hide it.
            evoluteArrow.gameObject.SetActive(arr.Length > 2);
            base.UpdateGrid(arr);
        }

        protected void OnEvloveFishIconClicked(sbyte evolution)
        {
            if(OnEvloveFishIconClickedEvent != null) OnEvloveFishIconClickedEvent(fishSet.FishId, evolution);
        }

        protected void OnCollectEvloveFishClicked(sbyte evolution)
        {
            if(OnCollectEvloveFishClickedEvent != null) OnCollectEvloveFishClickedEvent(fishSet.FishId, evolution);
        }

        public LobbyTutorialAction GetLobbyTutorialAction(LobbyTutorialState state)
        {
            // The tutorial action comes from the second grid item, so the grid must hold at least
            // two items.
            return list[1].GetLobbyTutorialAction(state);
        }
    }
}
