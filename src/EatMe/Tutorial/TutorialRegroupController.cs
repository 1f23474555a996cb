/*
 * Runs the regroup tutorial step. OnStart spawns the player fish, subscribes to
 * TutorialWorldService's regroup event, shows the texts and turns on movement while keeping the
 * split button off. A regroup event reporting exactly one fish clears the texts, shows a bubble
 * and starts the base class's 3 s end wait. OnEnd unsubscribes, hides the bubble, marks the step
 * complete and reports completion.
 */
using EatMe.Scripts.Util;
using BranoVex.Util;
using SmartLocalization;
using UnityEngine;

namespace EatMe.Tutorial {
    public class TutorialRegroupController : TutorialBaseController {
        public enum Step {
            NONE,
            REGROUP,
            SHOW_BUBBLE,
            COMPLETE
        }
        public TutorialRegroupController.Step currentStep;
        private float timer;
        private float angle;
        private float radius;
        private float speed;
        private Vector2 currentPosition;
        private Vector2 center;

        public override TutorialState state {
            get {
                return TutorialState.REGROUP;
            }
        }

        public override bool isCompleted {
            get {
                return currentStep == Step.COMPLETE;
            }
        }

        public override void OnStart() {
            radius = 50;
            speed = 20;
            currentPosition = Vector3.zero;
            center = Vector3.zero;
            timer = 0;
            angle = 0;

            MonoSingleton<TutorialWorldService>.Instance.SpawnPlayerFish(100, 1);
            MonoSingleton<TutorialWorldService>.Instance.OnRegroupEvent += OnRegroup;


            MonoSingleton<TutorialUI>.Instance.SetHeader(LanguageManager.Instance.GetTextValue("TutorialRegroupHeader"));
            MonoSingleton<TutorialUI>.Instance.SetDescription(LanguageManager.Instance.GetTextValue("TutorialRegroupDesc"));
            MonoSingleton<TutorialGameUI>.Instance.EnableMovementControl(true);
            MonoSingleton<TutorialGameUI>.Instance.EnableSplitButton(false, false);

            ChangeStep(Step.REGROUP);
        }

        public override void OnUpdate() {
        }

        public override void OnEnd() {
            MonoSingleton<TutorialWorldService>.Instance.OnRegroupEvent -= OnRegroup;
            MonoSingleton<TutorialUI>.Instance.bubble.Show(false);
            ChangeStep(Step.COMPLETE);
            OnCompleted();
        }

        void ShowBubble() {
            MonoSingleton<TutorialUI>.Instance.bubble.SetText(LanguageManager.Instance.GetTextValue("TutorialRegroupBubble"));
            MonoSingleton<TutorialUI>.Instance.ShowBubbleInSwimmingPosition();
            MonoSingleton<TutorialUI>.Instance.SetHeader(string.Empty);
            MonoSingleton<TutorialUI>.Instance.SetDescription(string.Empty);
            ChangeStep(Step.SHOW_BUBBLE);

            StartCoroutine(WaitForSecondToEnd(3f));
        }

        void ChangeStep(TutorialRegroupController.Step step) {
            currentStep = step;
        }

        /// <summary>
        /// Regroup counts other than one are ignored, so the step does not move on.
        /// </summary>
        void OnRegroup(int fishCount) {
            if(fishCount == 1) {
                ShowBubble();
            }
        }

    }
}
