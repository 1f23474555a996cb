/*
 * A panel of four leaderboard toggle buttons. Awake turns each button's click into this view's own
 * event and fills the labels from LanguageManager. MoveButtonsTap marks one button active and
 * tweens the buttonsTap highlight image to that button's vertical position. MoveButtonsTap reads
 * the array built in Awake, so it needs Awake to have run first.
 */
using System;
using BranoVex.Util;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using Calleza.Enums;

namespace EatMe.Leaderboard
{
    public class LobbyLeaderboardButtonPanelView : MonoBehaviour
    {
        public Image buttonsTap;
        public ToggleButton globalBtn;
        public ToggleButton friendBtn;
        public ToggleButton weeklyBtn;
        public ToggleButton dailyBtn;

        public Text globalText;
        public Text friendText;
        public Text weeklyText;
        public Text dailyText;
        
        public event Action OnGlobalClickedEvent;
        public event Action OnFriendClickedEvent;
        public event Action OnWeeklyClickedEvent;
        public event Action OnDailyClickedEvent;
        
        /// <summary>
        /// The order matters, because MoveButtonsTap picks the button whose index here equals the
        /// integer value of the leaderboard type.
        /// </summary>
        private ToggleButton[] toggleButtons;

        private void Awake()
        {
            globalBtn.OnClickedEvent += OnGlobalClicked;
            friendBtn.OnClickedEvent += OnFriendClicked;
            weeklyBtn.OnClickedEvent += OnWeeklyClicked;
            dailyBtn.OnClickedEvent += OnDailyClicked;

            toggleButtons = new[] {globalBtn, weeklyBtn, dailyBtn, friendBtn};

            Localization();
        }

        private void Localization()
        {
            globalText.text = LanguageManager.Instance.GetTextValue("Global");
            friendText.text = LanguageManager.Instance.GetTextValue("Friends");
            weeklyBtn.text = LanguageManager.Instance.GetTextValue("Weekly");
            dailyText.text = LanguageManager.Instance.GetTextValue("Daily");
        }

        private void OnGlobalClicked()
        {
            // Each forwarder raises its event only when a handler is attached, which avoids
            // calling a null delegate when nobody has subscribed.
            if (OnGlobalClickedEvent != null) OnGlobalClickedEvent();
        }

        private void OnFriendClicked()
        {
            if (OnFriendClickedEvent != null) OnFriendClickedEvent();
        }

        private void OnWeeklyClicked()
        {
            if (OnWeeklyClickedEvent != null) OnWeeklyClickedEvent();
        }

        private void OnDailyClicked()
        {
            if (OnDailyClickedEvent != null) OnDailyClickedEvent();
        }

        public void MoveButtonsTap(ClientLeaderboardType type)
        {
            for (int i = 0; i < toggleButtons.Length; i++)
            {
                // At most one button ends up active, the one at index (int)type. A type value
                // outside 0 to 3 leaves all four inactive and the highlight where it was.
                var isActive = (int)type == i;
                toggleButtons[i].SetToggleActive(isActive);
                if (isActive)
                {
                    // Only the y coordinate is tweened, in local space, using an easeOutBack
                    // overshoot over 0.5 seconds.
                    var onOffPos = (toggleButtons[i].transform as RectTransform).anchoredPosition.y;
                    iTween.MoveTo(buttonsTap.gameObject, iTween.Hash("islocal", true, "easetype", iTween.EaseType.easeOutBack, "time", 0.5f, "y", onOffPos));

                }
            }
        }
    }
}
