/*
 * Shows the tournament join panel: localized labels, a grid of reward images built from
 * FishBowlTemplate entries, a season countdown clock, and a join button. The button's click only
 * raises OnRequestJoinTournamentEvent for a listener to act on. UpdateJoinPanelView sets the
 * clock, starts a one-second repeating countdown and refills the grid.
 */
using System;
using EatMe.Scripts.Util;
using EatMe.UI;
using EatMe.Util;
using Calleza.Packets;
using BranoVex.Util.TaskManager;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.Tournament
{
    public class TournamentJoinPanelView : GridView<RewardImageView, FishBowlTemplate>
    {
        public Text titleText;
        public Text seasonEndInText;
        public Text seasonRunsText;
        public Text joinText;

        public Button joinButton;
        public AnimatedClockView clockView;

        public event Action OnRequestJoinTournamentEvent;

        RepeatableTask updateTimerTask;
        int timeRemainInSec;

        protected override void Awake()
        {
            // base.Awake runs first so the base class is initialized before the button is wired
            // and the labels are localized.
            base.Awake();
            joinButton.onClick.AddListener(OnRequestJoinTournament);

            Localization();
        }

        void Localization()
        {
            titleText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("tournament_join_title");
            joinText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("tournament_join");

            seasonEndInText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("tournament_season_end");
            seasonRunsText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("tournament_season_run");
        }

        private void OnRequestJoinTournament() {
            if ( OnRequestJoinTournamentEvent != null ){
                OnRequestJoinTournamentEvent();
            }
        }

        public void UpdateJoinPanelView(int remainTimeInSec, FishBowlTemplate[] rewards)
        {
            // Cancelling the old task means a repeat call restarts from the new time, instead of
            // leaving two tasks that both decrement timeRemainInSec.
            if ( updateTimerTask != null )
            {
                updateTimerTask.Cancel();
                updateTimerTask = null;
            }

            timeRemainInSec = remainTimeInSec;
            clockView.UpdateClockTimer(timeRemainInSec);
            updateTimerTask = MonoSingleton<BranoVex.Util.TaskManager.UnityTaskManager>.Instance.AddRepetableTask(UpdateTimer, 1000);
            UpdateGrid(rewards);
        }

        /// <summary>
        /// GridView hook that fills one reward cell from one template.
        /// </summary>
        protected override void UpdateItem(RewardImageView item, FishBowlTemplate data)
        {
            item.SetRewardData(data);
        }

        protected bool UpdateTimer()
        {
            // Decrements before display and returns false once zero is reached; from 2 it shows 1,
            // then 0, and stops.
            clockView.UpdateClockTimer(--timeRemainInSec);
            return timeRemainInSec > 0;
        }
    }
}
