using System;
using BranoVex.Util;

namespace EatMe.DailyReward
{
    public interface IDailyRewardPopupView : IView
    {
        event Action OnClickedClaim;
    }
}
