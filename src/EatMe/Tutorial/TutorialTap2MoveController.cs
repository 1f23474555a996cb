/*
 * Teaches tap-to-move. OnStart switches the player to tap movement, spawns the fish, shows the
 * arrow hint and swim texts and enters SWIM. While the step is SWIM, Unity's Update calls OnUpdate
 * each frame; it adds frame time to timer only while the tap control follows a touch at a nonzero
 * position, and it shows the arrows only when no touch is followed. Once timer reaches
 * targetSwimTime the step turns SHOW_BUBBLE, which stops the Update path, shows the swim bubble
 * and starts WaitForSecondToEnd(3). OnEnd marks COMPLETE and clears the bubble, texts and UI.
 */
using EatMe.Scripts.GameData;
using EatMe.Scripts.Util;
using BranoVex;
using BranoVex.EventDispatcher;
using SmartLocalization;
using UnityEngine;

namespace EatMe.Tutorial {
    public class TutorialTap2MoveController : TutorialBaseController {
        public enum Step {
            NONE,
            SWIM,
            SHOW_BUBBLE,
            COMPLETE,
        }

        public Step currentStep;
        /// <summary>
        /// At zero the first frame with a followed touch already reaches the target, so the bubble
        /// appears at once unless a larger value is set.
        /// </summary>
        public float targetSwimTime = default(float);

        public float timer;

        public override TutorialState state => TutorialState.DISABLED;
        public override bool isCompleted => currentStep == Step.COMPLETE;

        public TutorialTapControl tapControl;
        public TutorialTap2MoveUI tap2moveUI;

        public override void OnInit () {
            // The UI is created here because OnStart activates tap2moveUI and its Arrows.
            tap2moveUI = InitUI<TutorialTap2MoveUI>();
            base.OnInit();
        }

        private void Update () {
            if (currentStep == Step.SWIM) {
                OnUpdate();
            }
        }

        private void ChangeStep (Step step) {
            currentStep = step;
        }

        public override void OnStart () {
            TutorialWorldService.PlayerMovementType = Movement.MovementType.TAP;
            MonoSingleton<TutorialGameUI>.Instance.EnableMovementControl(true);
            tapControl = MonoSingleton<TutorialGameUI>.Instance.tapControl;
            MonoSingleton<TutorialWorldService>.Instance.SpawnPlayerFish(0);
            timer = 0f;
            ChangeStep (Step.SWIM);
            tap2moveUI.gameObject.SetActive(true);
            tap2moveUI.Arrows.SetActive(true);
            MonoSingleton<TutorialUI>.Instance.SetHeader(LanguageManager.Instance.GetTextValue("Tutorial_SwimHeader"));
            MonoSingleton<TutorialUI>.Instance.SetDescription(LanguageManager.Instance.GetTextValue("Tutorial_SwimTap"));
        }

        public override void OnUpdate () {
            // Example: with targetSwimTime 2 at 60 fps about 120 frames of held touch are needed;
            // frames without a touch add nothing but do not reset timer.
            if (tapControl.isFollowingTouch && tapControl.GetCurrentTouchPosition () != Vector2.zero) {
                timer += Time.deltaTime;
                if (timer >= targetSwimTime) {
                    ShowBubble();
                }
            }
            tap2moveUI.Arrows.SetActive(!tapControl.isFollowingTouch);
        }

        public override void OnEnd () {
            ChangeStep (Step.COMPLETE);
            MonoSingleton<TutorialUI>.Instance.bubble.Show(false);
            MonoSingleton<TutorialUI>.Instance.SetHeader(string.Empty);
            MonoSingleton<TutorialUI>.Instance.SetDescription(string.Empty);
            tap2moveUI.gameObject.SetActive(false);
            OnCompleted();
        }

        protected void ShowBubble () {
            ChangeStep(Step.SHOW_BUBBLE);
            MonoSingleton<TutorialUI>.Instance.ShowBubbleInSwimmingPosition();
            MonoSingleton<TutorialUI>.Instance.bubble.SetText(LanguageManager.Instance.GetTextValue("Tutorial_SwimBubble"));
            MonoSingleton<TutorialUI>.Instance.SetHeader(string.Empty);
            MonoSingleton<TutorialUI>.Instance.SetDescription(string.Empty);
            StartCoroutine(WaitForSecondToEnd(3));
        }
    }
}
