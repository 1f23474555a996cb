using System;
using BranoVex.Util;
using Calleza.Enums;
using Calleza.Packets;
using EatMe.Tutorial;

namespace EatMe.FishBowl {
    public interface IFishBowlPopupView : IView, IGetLobbyTutorialAction {
        event Action OnRequestForceOpen;
        event Action OnRequestUnlock;
        event Action OnRequestClose;
        event Action OnReadyForLobbyTutorial;
        void SetupView(FishBowlSlotState fishBowlSlotState, FishBowlTemplate template, bool tooManyUnlocksInProgress, bool doubleUnlockActive, int costToForceOpen, bool hasEnoughToForceOpen);
        void OnUpdateUnlockTimeLeftSec(int unlockTimeLeftInSec, int costToForceOpen, bool hasEnoughToForceOpen);
    }
}
