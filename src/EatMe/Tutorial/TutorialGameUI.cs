/*
 * Drives the tutorial HUD. `Awake` finds the joystick and tap control, hides every optional
 * element, wires the split and poo buttons and loads localized labels. Tutorial steps call the
 * `Enable*` methods to reveal each piece; the split and poo buttons can also show a highlight
 * sprite and a description panel that hides after 12 seconds. Button presses are rate-limited by
 * cooldown constants checked against UTC timestamps, forward to `TutorialWorldService`, and
 * register a repeating task that drains the matching fill image. `UpdateTimer` formats the
 * remaining time and, in the last ten seconds, pulses the text and plays a sound each second. The
 * leaderboard calls are passed on to `TutorialLeaderboard`.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using EatMe.Food;
using TMPro;
using EatMe.Scripts.Util;
using EatMe.Movement;
using EatMe.UI.Leaderboard;
using BranoVex.Audio;
using BranoVex.Util.TaskManager;
using BranoVex.Util;

namespace EatMe.Tutorial
{
    public class TutorialGameUI : MonoSingleton<TutorialGameUI>
    {
        /// <summary>
        /// Both cooldowns are in seconds and are compared against `TimeSpan.TotalSeconds`.
        /// </summary>
        const int splitCooldown = 3; // currently hardcoded in the client
        const int pooCooldown = 1;   // currently hardcoded in the client

        public UltimateJoystick joystick;
        public TutorialTapControl tapControl;

        public GameObject joystickArrows;
        public Button splitBtn, pooBtn;

        public GameObject SplitTutorialUI;

        public GameObject PooTutorialUI;

        public GameObject SpriteBing;

        public Image pooFill, splitFill;
        public TextMeshProUGUI timerText;

        public TutorialLeaderboard leaderboard;

        public RawImage TimerArrow;
        public RawImage LeaderboardArrow;

        #region LOCALIZATION_TEXTS
        public Text SplitText, SplitDescText;
        public Text PooText, PooDescText;
        #endregion


        public TutorialMovementControls movementControl;

        private DateTime lastSplitTime;
        private DateTime lastPooTime;

        private Vector3 timerTextDefaultLocalScale;

        private iTween timerScaleTween;

        private int currentTimeLeftInSec;

        protected override void Awake()
        {
            base.Awake();

            // These lookups overwrite whatever the inspector assigned to `joystick` and
            // `tapControl`; the arrows object is the first `Animator` under the joystick's first
            // child.
            joystick = Singleton<TutorialStateService>.Instance.GetTutorialJoystick();
            tapControl = FindObjectOfType<TutorialTapControl>();
            joystickArrows = joystick.transform.GetChild(0).GetComponentInChildren<Animator>().gameObject;

            joystickArrows.SetActive(false);
            joystick.gameObject.SetActive(false);
            tapControl.gameObject.SetActive(false);

            // `new DateTime()` is `DateTime.MinValue`, so the first press of each button always
            // passes its cooldown check.
            lastSplitTime = new DateTime();
            lastPooTime = new DateTime();

            splitBtn.onClick.AddListener(OnSplitPressed);
            pooBtn.onClick.AddListener(OnPooPressed);

            // The scale is captured before any pulse, so every countdown tween returns to this
            // value.
            timerTextDefaultLocalScale = timerText.transform.localScale;

            EnableSplitButton(false);
            EnablePooButton(false);
            EnableLeaderboard(false);
            EnableTimer(false);
            EnableTimerArrow(false);
            EnableLeaderboardArrow(false);

            Localization();
        }

        private void Localization()
        {
            SplitText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Split");
            SplitDescText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("SplitTutorial");

            PooText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Poo");
            PooDescText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("PooTutorial");
        }

        public void EnableMovementControl(bool flag)
        {
            MovementType controlType = TutorialWorldService.PlayerMovementType;

            // Only the control that matches `PlayerMovementType` is shown, while `movementControl`
            // follows the flag alone.
            joystick.gameObject.SetActive(flag && controlType == MovementType.JOYSTICK);
            tapControl.gameObject.SetActive(flag && controlType == MovementType.TAP);
            movementControl.gameObject.SetActive(flag);
        }
        public void EnableSplitButton(bool flag, bool tutorial = false)
        {
            splitBtn.gameObject.SetActive(flag);
            // `SpriteBing` is shared by both buttons. A tutorial-mode enable moves it onto that
            // button, and any enable without tutorial mode hides it, even if the other button held
            // it.
            SplitTutorialUI.SetActive(flag && tutorial);
            SpriteBing.SetActive(flag && tutorial);

            if (flag && tutorial)
            {
                SpriteBing.transform.SetParent(splitBtn.transform);
                (SpriteBing.transform as RectTransform).anchoredPosition3D = Vector3.zero;
                // Only the description panel is hidden after 12 s; the sprite stays until
                // `DisableSpriteBing` or another enable call.
                StartCoroutine(DisableAfterSecond(SplitTutorialUI, 12f));
            }
        }

        public void EnablePooButton(bool flag, bool tutorial = false)
        {
            pooBtn.gameObject.SetActive(flag);
            PooTutorialUI.SetActive(flag && tutorial);
            SpriteBing.SetActive(flag && tutorial);

            if (flag && tutorial)
            {
                SpriteBing.transform.SetParent(pooBtn.transform);
                (SpriteBing.transform as RectTransform).anchoredPosition3D = Vector3.zero;
                StartCoroutine(DisableAfterSecond(PooTutorialUI, 12f));
            }
        }

        public void EnableLeaderboard(bool flag)
        {
            leaderboard.gameObject.SetActive(flag);
        }

        public void EnableTimer(bool flag)
        {
            timerText.gameObject.SetActive(flag);
           
        }
        public void EnableTimerArrow(bool flag)
        {
            TimerArrow.gameObject.SetActive(flag);
        }

        public void EnableLeaderboardArrow(bool flag)
        {
            LeaderboardArrow.gameObject.SetActive(flag);
        }

        public void UpdateTimer(float sec)
        {
            // clamp to zero
            sec = Mathf.Max(0f, sec);

            // Whole seconds rounded down, for example 65.7 gives 65, and the text reads "01:05".
            int ceilSec = Mathf.FloorToInt(sec);

            var min = Mathf.Floor(sec / 60f);
            var remainderSec = Mathf.Floor(sec % 60f);
            timerText.text = string.Format("{0:00}:{1:00}", min, remainderSec);

            // The colour test uses the second count stored by the previous call, so the text turns
            // red one call after the value first reaches 10 or less.
            timerText.color = currentTimeLeftInSec <= 10 ? Color.red : Color.white;

            // a little efficiency effort..
            //  for every sec..
            if(ceilSec != currentTimeLeftInSec && ceilSec <= 10 && timerScaleTween == null)
            {
                // The text jumps to three times its default scale and shrinks back over 0.25 s.
                timerText.transform.localScale = timerTextDefaultLocalScale * 3f;
                timerScaleTween = iTween.ScaleTo(
                    timerText.gameObject,
                    timerTextDefaultLocalScale,
                    0.25f);
                MonoSingleton<AudioService>.Instance.PlaySoundFx(Sound.CountDown, false);
            }
            currentTimeLeftInSec = ceilSec;
        }

        public void SetLeaderPlayerName(string name)
        {
            leaderboard.InitPlayerName(name);
        }

        public void InitLeaderboard()
        {
            leaderboard.InitLeaderboard();
        }

        public void UpdatePlayerKills(int kills)
        {
            leaderboard.UpdatePlayerKillCount(kills);
        }

        public void DisableSpriteBing()
        {
            SpriteBing.SetActive(false);
        }

        private IEnumerator DisableAfterSecond(GameObject go, float sec)
        {
            yield return new WaitForSeconds(sec);
            go.SetActive(false);
        }

        private void OnSplitPressed()
        {
            // A press counts only when strictly more than 3 s have passed since the last accepted
            // press; rejected presses leave the timestamp unchanged.
            if ((DateTime.UtcNow - lastSplitTime).TotalSeconds > splitCooldown)
            {
                MonoSingleton<UnityTaskManager>.Instance.AddRepetableTask(UpdateSplitFill);
                MonoSingleton<TutorialWorldService>.Instance.RequestSplit();
                lastSplitTime = DateTime.UtcNow;
            }
        }

        private bool UpdateSplitFill()
        {
            var elapsed = DateTime.UtcNow - lastSplitTime;
            // For example, 1.5 s after a split the fill is 1 - 1.5 / 3 = 0.5; it returns true
            // while the fill is above zero, which holds until 3 s have passed.
            var targetValue = 1f - (float)elapsed.TotalSeconds / splitCooldown;
            var clampedValue = Mathf.Clamp01(targetValue);

            splitFill.fillAmount = clampedValue;

            return clampedValue > 0f;
        }

        private void OnPooPressed()
        {
            if ((DateTime.UtcNow - lastPooTime).TotalSeconds > pooCooldown)
            {
                MonoSingleton<UnityTaskManager>.Instance.AddRepetableTask(UpdatePooFill);
                MonoSingleton<TutorialWorldService>.Instance.RequestEggPoop();
                lastPooTime = DateTime.UtcNow;
            }
        }

        private bool UpdatePooFill()
        {
            var elapsed = DateTime.UtcNow - lastPooTime;
            // With the 1 s cooldown, 0.25 s after a press the fill is 0.75, and it reaches 0 at 1
            // s.
            var targetValue = 1f - (float)elapsed.TotalSeconds / pooCooldown;
            var clampedValue = Mathf.Clamp01(targetValue);

            pooFill.fillAmount = clampedValue;

            return clampedValue > 0f;
        }
    }
}
