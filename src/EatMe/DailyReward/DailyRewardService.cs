/*
 * Keeps the latest daily reward info from the server and decides whether to queue the reward
 * popup. Listeners are registered when the singleton initializes. SM_DAILY_REWARD_INFO replaces
 * all five cached fields, TryQueueToPromptPopup passes them to the popup, and a claim reply closes
 * it.
 */
using EatMe.UI;
using Calleza.Packets;

using BranoVex.Network;
using BranoVex.Network.Packets;
using BranoVex.Util;

using UnityEngine;
using EatMe.Scripts.GameData;

namespace EatMe.DailyReward
{
    public class DailyRewardService : Singleton<DailyRewardService>
    {
        sbyte mayClaimDay;
        sbyte totalDaysComeBack;
        FishBowlTemplate[] rewards;
        string startDate;
        string endDate;

        protected override void OnInitialized()
        {
            base.OnInitialized();
            Server.INSTANCE.RegisterPacketListeners(this);
        }

        [PacketListener]
        private void OnReceivedDailyReward(SM_DAILY_REWARD_INFO dailyRewardInfo)
        {
            mayClaimDay = dailyRewardInfo.mayClaimDay;
            totalDaysComeBack = dailyRewardInfo.loginDays;
            rewards = dailyRewardInfo.rewards;
            startDate = dailyRewardInfo.startDate;
            endDate = dailyRewardInfo.endDate;
        }

        [PacketListener]
        private void OnReceiveClaim(SM_CLAIM_DAILY_REWARD rewardClaimInfo)
        {
            // The popup already hides itself when claim is clicked; this hides it again when the
            // server replies.
            PopupController<DailyRewardPopupController>.Instance.Hide();
        }

        public void TryQueueToPromptPopup()
        {
            // A negative mayClaimDay means nothing is claimable, so no popup is queued; zero or
            // more queues it.
            if (mayClaimDay >= 0)
            {
                PopupController<DailyRewardPopupController>.Instance.QueueToShow(mayClaimDay, totalDaysComeBack, rewards, startDate, endDate);
            }
        } 

        public void ClaimDailyReward()
        {
            // Only sends the request; the reply arrives in OnReceiveClaim.
            Server.INSTANCE.SendPacket(new CM_CLAIM_DAILY_REWARD());
        }
        
    }
}
