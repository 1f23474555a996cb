/*
 * Drives the mission popup through its view interface. Awake hooks the view's claim and close
 * requests and hides the popup. Show passes the daily and weekly missions with a flag telling
 * whether a claim is available. Either request hides the popup, sends any claim to MissionService
 * and raises OnCloseMissionPopup.
 */
using System;
using BranoVex.Util;
using UnityEngine;
using Calleza.Enums;
using EatMe.UI;

namespace EatMe.Mission
{
    public class MissionPopupController : PopupViewController<MissionPopupController, IMissionPopupView>
    {
        public event Action OnCloseMissionPopup;

        const int NO_CLAIM_AVAILABLE = -1;
        int claimableTaskId;


        protected override void Awake()
        {
            base.Awake();

            View.OnRequestClaimAndClose += OnRequestClaimAndClosePopup;
            View.OnRequestClose += OnRequestClosePopup;

            Hide();
        }

        void OnRequestClaimAndClosePopup(int id, DailyTaskPeriod period)
        {
            Hide();

            BranoVex.Util.Debug.Log("==== claimableTaskId :: " + claimableTaskId);

            // An id of -1 means nothing to claim; other ids are narrowed to sbyte for the claim
            // call.
            if (id != NO_CLAIM_AVAILABLE)
                MissionService.Instance.ClaimDailyTaskReward((sbyte)id, period);

            OnCloseMissionPopup();
        }

        void OnRequestClosePopup()
        {
            Hide();
            OnCloseMissionPopup();
        }

        public void Show(Mission dailyMission, Mission weeklyMission, int claimableTaskId = NO_CLAIM_AVAILABLE)
        {
            this.claimableTaskId = claimableTaskId;
            View.ShowMissionsInfo(dailyMission, weeklyMission, !(claimableTaskId == NO_CLAIM_AVAILABLE));

            Show();
        }

        public void QueueShow(Mission dailyMission, Mission weeklyMission, int claimableTaskId = NO_CLAIM_AVAILABLE)
        {
            Hide();
        }
    }
}
