using System;
using BranoVex.Util;

namespace EatMe.Mission
{
    public interface IMissionPopupView : IView
    {
        event Action<int, DailyTaskPeriod> OnRequestClaimAndClose;
        event Action OnRequestClose;
        void ShowMissionsInfo(Mission dailyMission, Mission weeklyMission, bool canClaimReward);
    }
}
