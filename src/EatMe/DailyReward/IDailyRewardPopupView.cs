using System;
using BranoVex.Util;

namespace EatMe.DailyReward
{
    public interface IDailyRewardPopupView : IView
    {
        event Action OnClickedClaim;
        void SetDailyRewardData(int dayToClaim, sbyte totalDaysComeBack, Calleza.Packets.FishBowlTemplate[] rewards, string startDate, string endDate);
    }
}
