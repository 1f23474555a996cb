/*
 * Keeps the tournament top bar current: the trophy count, tickets as current over maximum, and a
 * season-end label that names only the largest nonzero time unit. UpdateTournamentTopbar stores
 * the remaining seconds, fills the texts and restarts a one-second countdown. That countdown
 * rewrites the label each tick until less than one second remains.
 */
using EatMe.Scripts.Util;
using BranoVex.Util.TaskManager;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.Tournament
{
    public class TournamentTopbarView : MonoBehaviour
    {
        const string TICKET_VALUE_FORMAT = "{0}/{1}";
        public TextMeshProUGUI trophyText;
        public TextMeshProUGUI ticketText;
        public Text seasonEndInText;

        string seasonTextFormat;
        /// <summary>
        /// Localized unit words in days, hours, minutes, seconds order; GetRemainUnit indexes them
        /// in that same order.
        /// </summary>
        string[] remainUnits;

        double remainTimeInSecs;
        RepeatableTask countdownTask;

        void Awake()
        {
            seasonTextFormat = SmartLocalization.LanguageManager.Instance.GetTextValue("tournament_topbar_seasonEnd");
            remainUnits = new string[] {
                SmartLocalization.LanguageManager.Instance.GetTextValue("tournament_remain_days"),
                SmartLocalization.LanguageManager.Instance.GetTextValue("tournament_remain_hours"),
                SmartLocalization.LanguageManager.Instance.GetTextValue("tournament_remain_mins"),
                SmartLocalization.LanguageManager.Instance.GetTextValue("tournament_remain_sec")
            };
        }

        public void UpdateTournamentTopbar(int trophy, int ticket, int ticketMax, double sec)
        {
            remainTimeInSecs = sec;

            Debug.LogFormat("Seasson Ends In {0:0} days = {1:0} hours = {2:0} mins = {3:0} secs", Days, Hours, Minutes, Seconds);

            trophyText.text = trophy.ToString();
            ticketText.text = string.Format(TICKET_VALUE_FORMAT, ticket, ticketMax);

            UpdateSeasonEndText();
            StartRepeatCountdownTask();
        }

        void UpdateSeasonEndText()
        {
            // The localized format receives the value as argument 0 and the unit word as argument
            // 1.
            seasonEndInText.text = string.Format(seasonTextFormat, GetRemainValue(), GetRemainUnit());

        }

        int GetRemainValue()
        {
            // The unit properties are totals, not clock components, so the first nonzero of Days,
            // Hours and Minutes wins. For example, 90061 s gives Days 1, shown as 1 day; 3599 s
            // gives Minutes 59; 45 s shows 45 seconds.
            return Days > 0 ? Days : Hours > 0 ? Hours : Minutes > 0 ? Minutes : Seconds;
        }

        string GetRemainUnit()
        {
            return Days > 0 ? remainUnits[0] : Hours > 0 ? remainUnits[1] : Minutes > 0 ? remainUnits[2] : remainUnits[3];
        }

        int Seconds
        {
            // Truncates the stored double; Minutes, Hours and Days each divide the property before
            // them with integer division.
            get { return (int)remainTimeInSecs; }
        }

        int Minutes
        {
            get { return Seconds /60; }
        }
        int Hours
        {
            get { return Minutes /60; }
        }
        int Days
        {
            get { return Hours /24; }
        }

        void StartRepeatCountdownTask()
        {
            if ( countdownTask != null ){
                countdownTask.Cancel();
                countdownTask = null;
            }

            countdownTask = MonoSingleton<BranoVex.Util.TaskManager.UnityTaskManager>.Instance.AddRepetableTask(UpdateRemainTimeInEverySec, 1000);
        }

        bool UpdateRemainTimeInEverySec()
        {
            remainTimeInSecs--;
            UpdateSeasonEndText();

            // Stops once the truncated remainder falls below one second.
            return Seconds > 0;
        }

        void OnDestroy()
        {
            // Cancelled here so the task manager no longer calls back into this destroyed view.
            if ( countdownTask != null ){
                countdownTask.Cancel();
                countdownTask = null;
            }
        }
    }
}
