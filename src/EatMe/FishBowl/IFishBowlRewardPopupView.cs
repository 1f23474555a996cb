using System;
using BranoVex.Util;
using Calleza.Enums;
using EatMe.Tutorial;

namespace EatMe.FishBowl {
    public interface IFishBowlRewardPopupView : IView {
        event Action OnRequestClose;
        event Action<LobbyTutorialAction> OnRequestLobbyTutorial;
        void DisplayRewards(FishBowlRewardData[] rewards, FishBowlRarity rarity);
    }
}
