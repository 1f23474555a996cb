/*
 * Runs the TIMER step of the tutorial: it shows the instructions and the in-game timer and
 * controls, spawns the player fish and counts a timer down. The step completes once the timer has
 * fallen by timeDuration seconds. Unity's Update drives the countdown only while the step is
 * STARTED, and OnEnd hides the timer before reporting completion.
 */
using EatMe.Movement;
using EatMe.Scripts.GameData;
using EatMe.Scripts.Util;
using SmartLocalization;
using UnityEngine;

namespace EatMe.Tutorial {

    public class TutorialTimerController : TutorialBaseController {

        /// <summary>
        /// The displayed timer starts at 30 and the step ends when it reaches endTime.
        /// </summary>
        const float startTime = 30;
        const float timeDuration = 7;

        public enum Step {
            NONE,
            STARTED,
            COMPLETED,
        }

        float gameTime;
        Step currentStep;

        public override TutorialState state => TutorialState.TIMER;
        public override bool isCompleted => currentStep == Step.COMPLETED;

        /// <summary>
        /// 30 - 7 gives 23, so the step lasts about 7 seconds of game time.
        /// </summary>
        float endTime => startTime - timeDuration;

        public override void OnStart () {
            MonoSingleton<TutorialUI>.Instance.SetHeader(LanguageManager.Instance.GetTextValue("TutorialTimerHeader"));
            MonoSingleton<TutorialUI>.Instance.SetDescription(LanguageManager.Instance.GetTextValue("TutorialTimerDesc"));

            // In game
            MonoSingleton<TutorialGameUI>.Instance.EnableTimer(true);
            MonoSingleton<TutorialGameUI>.Instance.EnableTimerArrow(true);
            MonoSingleton<TutorialGameUI>.Instance.EnableMovementControl(true);
            MonoSingleton<TutorialGameUI>.Instance.EnableSplitButton(true, false);
            MonoSingleton<TutorialGameUI>.Instance.EnablePooButton(true, false);
            MonoSingleton<TutorialWorldService>.Instance.SpawnPlayerFish(100);
            gameTime = startTime;
            ChangeStep(Step.STARTED);
        }

        /// <summary>
        /// Called by Unity every frame; the step check stops the countdown before OnStart and after
        /// OnEnd.
        /// </summary>
        private void Update () {
            if (currentStep == Step.STARTED) {
                OnUpdate();
            }
        }

        public override void OnUpdate () {
            gameTime -= Time.deltaTime;
            MonoSingleton<TutorialGameUI>.Instance.UpdateTimer(gameTime);
            // Using <= ends the step on the first frame at or below 23, so the shown value may dip
            // slightly under it; at about 0.0167 s per frame that is roughly 420 frames.
            if (gameTime <= endTime) {
                OnEnd();
            }
        }

        public override void OnEnd () {
            MonoSingleton<TutorialGameUI>.Instance.EnableTimer(false);
            MonoSingleton<TutorialGameUI>.Instance.EnableTimerArrow(false);
            // The step is set to COMPLETED before OnCompleted runs, so isCompleted already reports
            // true and Update no longer calls OnUpdate.
            ChangeStep(Step.COMPLETED);
            OnCompleted();
        }

        protected void ChangeStep (Step step) {
            currentStep = step;
        }
    }
}
