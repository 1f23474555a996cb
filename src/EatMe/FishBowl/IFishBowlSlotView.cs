using System;
using Calleza.Packets;
using EatMe.Tutorial;

namespace EatMe.FishBowl
{
    public interface IFishBowlSlotView : IGetLobbyTutorialAction
    {
        event Action OnClicked;
        event Action OnAnimationCompleted;
        bool IsPlayFlyingAnimation { get; }
        void UpdateToEmpty();
        void UpdateToLocked(FishBowlTemplate template);
        void UpdateToLockedWithAnimation(FishBowlTemplate template);
        void UpdateToUnlocked(FishBowlTemplate template);
        void UpdateToUnlocking(FishBowlTemplate template, int timeLeftUntilUnlockSec, int costToForceUnlock);
        void UpdateUnlockTimeLeftCounter(int timeLeftInSec);
    }
}
