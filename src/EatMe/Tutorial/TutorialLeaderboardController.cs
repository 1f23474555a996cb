/*
 * Runs the leaderboard lesson of the tutorial as a short countdown. OnStart sets the header and
 * description, turns on the leaderboard, timer, arrow, movement, split and poo controls, spawns
 * the player fish and fills the leaderboard with the player's name. It then sets the timer to 25
 * and enters STARTED. While STARTED, each frame counts the timer down and shows it, and once it
 * reaches endTime, OnEnd hides the leaderboard UI, marks COMPLETED and reports completion.
 */
using UnityEngine;
using EatMe.Tutorial;
using EatMe.Scripts.Util;
using SmartLocalization;

namespace EatMe.Tutorial
{
    public class TutorialLeaderboardController : TutorialBaseController
    {
        public enum Step
        {
            NONE, STARTED, COMPLETED
        }
        /// <summary>
        /// The timer counts down from startTime and the lesson ends after timeDuration seconds, so
        /// the shown time runs from 25 down to 20.
        /// </summary>
        private const float startTime = 25f;
        private const float timeDuration = 5f;
        private float timer;
        private Step currentStep;

        public override TutorialState state
        {
            get
            {
                return TutorialState.LEADERBOARD;
            }
        }

        public override bool isCompleted
        {
            get
            {
                // Always false, whatever currentStep holds, unlike the joystick lesson.
                return false;
            }
        }

        private float endTime
        {
            get
            {
                // 25 - 5 = 20, the timer value at which OnEnd fires.
                return startTime - timeDuration;
            }
        }

        public override void OnStart()
        {
            MonoSingleton<TutorialUI>.Instance.SetHeader(LanguageManager.Instance.GetTextValue("TutorialLeaderboardHeader"));
            MonoSingleton<TutorialUI>.Instance.SetDescription(LanguageManager.Instance.GetTextValue("TutorialLeaderboardDesc"));
            MonoSingleton<TutorialGameUI>.Instance.EnableLeaderboard(true);
            MonoSingleton<TutorialGameUI>.Instance.EnableTimer(true);
            MonoSingleton<TutorialGameUI>.Instance.EnableLeaderboardArrow(true);

            MonoSingleton<TutorialGameUI>.Instance.EnableMovementControl(true);

            MonoSingleton<TutorialGameUI>.Instance.EnableSplitButton(true);
            MonoSingleton<TutorialGameUI>.Instance.EnablePooButton(true);

            MonoSingleton<TutorialWorldService>.Instance.SpawnPlayerFish(100, 0);

            MonoSingleton<TutorialGameUI>.Instance.InitLeaderboard();
            MonoSingleton<TutorialGameUI>.Instance.SetLeaderPlayerName(TutorialWorldService.PlayerName);

            timer = startTime;
            ChangeStep(Step.STARTED);
        }

        private void Update()
        {
            // Polling stops once OnEnd sets COMPLETED, so OnEnd runs only once.
            if (currentStep == Step.STARTED)
            {
                OnUpdate();
            }
        }

        public override void OnUpdate()
        {
            timer -= Time.deltaTime;

            MonoSingleton<TutorialGameUI>.Instance.UpdateTimer(timer);
            // At 60 fps the timer drops by about 0.0167 each frame and passes 20 after roughly 300
            // frames; it may land slightly below 20 before OnEnd runs.
            if (timer <= endTime)
            {
                OnEnd();
            }
        }

        public override void OnEnd()
        {
            MonoSingleton<TutorialGameUI>.Instance.EnableTimer(false);
            MonoSingleton<TutorialGameUI>.Instance.EnableLeaderboard(false);
            MonoSingleton<TutorialGameUI>.Instance.EnableLeaderboardArrow(false);

            // Changing the step before OnCompleted ends polling by Update, so the countdown does
            // not keep running.
            ChangeStep(Step.COMPLETED);
            OnCompleted();
        }

        protected void ChangeStep(Step step)
        {
            currentStep = step;
        }
    }
}
