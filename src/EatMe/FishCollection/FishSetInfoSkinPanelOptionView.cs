/*
 * Lists a fish's skins as a grid of icons, draws a ring on the active one and passes on an icon's
 * selection as an event with its skin id. UpdateFishSkins stores the skin array, and
 * UpdateSelectedSkin moves the ring by redrawing that stored array.
 */
using EatMe.Tutorial;
using BranoVex.Util;
using System;
using System.Linq;
using UnityEngine;

namespace EatMe.FishCollection
{
    public class FishSetInfoSkinPanelOptionView : GridView<FishSkinIconView, FishSkinInfo> , IGetLobbyTutorialAction
    {
        public event Action<sbyte> OnSelectSkinEvent;

        int activeSkinId;
        FishSkinInfo[] skinInfos;

        public void UpdateFishSkins(FishSkinInfo[] arr,sbyte skinId)
        {
            this.skinInfos = arr;
            UpdateSelectedSkin(skinId);
        }

        public void UpdateSelectedSkin(int skinId)
        {
            this.activeSkinId = skinId;
            base.UpdateGrid(skinInfos);
        }

        public LobbyTutorialAction GetLobbyTutorialAction(LobbyTutorialState state)
        {
            // The tutorial targets the last active item; LINQ's Last throws if no item is active.
            return list.Last(item => item.gameObject.activeSelf).GetLobbyTutorialAction(state);
        }

        protected override void UpdateItem(FishSkinIconView item, FishSkinInfo data)
        {
            // Every icon shows evolution 0 of the fish in that skin.
            item.SetFishSkinIcon(data.fishType, 0, data.skinId);
            // Only the icon whose skin id matches the stored active id gets the ring.
            item.SetRingEnable(activeSkinId == data.skinId);
        }

        protected override void RegisterEvents(FishSkinIconView item)
        {
            item.OnSelectSkinEvent += OnSelectSkin;
        }
        private void OnSelectSkin(sbyte skinId)
        {
            if (OnSelectSkinEvent != null) OnSelectSkinEvent(skinId);
        }
    }
}
