/*
 * Popup offering the daily reward. QueueToShow receives the reward data and passes it to the view
 * before queuing the popup. Clicking claim sends the claim through DailyRewardService and closes
 * the popup at once.
 */
using EatMe.Character;
using EatMe.Config;
using BranoVex.Network.Packets;
using EatMe.Scripts.Util;
using EatMe.UI;
using EatMe.UI.Lobby_2_0;

using Calleza.Packets;
using BranoVex.Network;
using BranoVex.Util;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace EatMe.DailyReward
{
    public class DailyRewardPopupController : PopupViewController<DailyRewardPopupController, IDailyRewardPopupView>, IPopupController
    {
        private FishBowlTemplate rewardtoClaim;

        protected override void Awake()
        {
            base.Awake();
            View.OnClickedClaim += OnClickedClaim;
        }

        private void OnClickedClaim()
        {
            Singleton<DailyRewardService>.Instance.ClaimDailyReward();
            Hide();
        }

        public void QueueToShow(sbyte mayClaimDay, sbyte totalDaysComeBack, FishBowlTemplate[] rewards, string startDate, string endDate)
        {
            // mayClaimDay is a zero-based index into rewards, so it must be within the array.
            rewardtoClaim = rewards[mayClaimDay];
            // The view receives a one-based day, e.g. index 0 shows as day 1.
            View.SetDailyRewardData(mayClaimDay + 1, totalDaysComeBack, rewards, startDate, endDate);
            QueueShow();
        }

    }
}
