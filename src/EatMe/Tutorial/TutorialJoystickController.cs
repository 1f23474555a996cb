/*
 * Runs the swimming lesson of the tutorial: OnStart spawns the player fish, turns on movement
 * control and the direction arrows, and enters the SWIM step. While in SWIM, Update drives
 * OnUpdate each frame, adding time only while the joystick is held and moved. Once that time
 * reaches targetSwimTime, ShowBubble moves to SHOW_BUBBLE, shows the swim bubble text and starts a
 * 3-second wait coroutine. OnEnd sets COMPLETE, turns the controls and UI off, and reports
 * completion.
 */
using EatMe.Scripts.Util;
using EatMe.Tutorial;
using SmartLocalization;
using UnityEngine;

namespace EatMe.Tutorial
{
    public class TutorialJoystickController : TutorialBaseController
    {
        public enum Step
        {
            /// <summary>
            /// Steps advance in declared order; only SWIM is polled each frame, and COMPLETE alone
            /// makes isCompleted true.
            /// </summary>
            NONE, SWIM, SHOW_BUBBLE, COMPLETE
        }

        public Step currentStep;

        public UltimateJoystick joystick;

        // arrows to direct users to use use direction key
        public GameObject DirectionArrows;

        // if user is still moving to any direction, grant swim to true
        public float targetSwimTime;

        /// <summary>
        /// Accumulated seconds of active joystick use; compared against targetSwimTime in OnUpdate.
        /// </summary>
        public float swimTimer;

        public override TutorialState state
        {
            get
            {
                return TutorialState.DISABLED;
            }
        }

        public override bool isCompleted
        {
            get
            {
                return currentStep == Step.COMPLETE;
            }
        }


        protected void Update()
        {
            // Leaving SWIM stops polling, so ShowBubble runs only once even though swimTimer stays
            // above the target.
            if (currentStep == Step.SWIM)
            {
                OnUpdate();
            }
        }

        protected void ChangeStep(Step step)
        {
            currentStep = step;
        }

        protected void ShowBubble()
        {
            // Changing the step first stops Update from calling OnUpdate on the next frame, so the
            // bubble setup and coroutine are not repeated.
            ChangeStep(Step.SHOW_BUBBLE);
            MonoSingleton<TutorialUI>.Instance.ShowBubbleInSwimmingPosition();
            MonoSingleton<TutorialUI>.Instance.bubble.SetText(LanguageManager.Instance.GetTextValue("Tutorial_SwimBubble"));
            MonoSingleton<TutorialUI>.Instance.SetHeader(string.Empty);
            MonoSingleton<TutorialUI>.Instance.SetDescription(string.Empty);
            StartCoroutine(WaitForSecondToEnd(3f));
        }

        public override void OnStart()
        {
            joystick = MonoSingleton<TutorialGameUI>.Instance.joystick;
            DirectionArrows = MonoSingleton<TutorialGameUI>.Instance.joystickArrows;
            DirectionArrows.SetActive(true);
            // Reset so a restarted lesson counts swim time from zero.
            swimTimer = 0f;

            // turn on my fish
            MonoSingleton<TutorialWorldService>.Instance.SpawnPlayerFish(0, 0);

            MonoSingleton<TutorialGameUI>.Instance.EnableMovementControl(true);

            MonoSingleton<TutorialUI>.Instance.SetHeader(LanguageManager.Instance.GetTextValue("Tutorial_SwimHeader"));
            MonoSingleton<TutorialUI>.Instance.SetDescription(LanguageManager.Instance.GetTextValue("Tutorial_SwimJoystick"));
            ChangeStep(Step.SWIM);
        }


        public override void OnUpdate()
        {

            // Arrows show only while the stick is not touched, as a hint to start moving.
            DirectionArrows.SetActive(!joystick.isPointerDown);
            // The timer is not cleared on release, so time adds up across touches: with
            // targetSwimTime 2, swimming 1.5 s, releasing, then swimming 0.5 s more shows the
            // bubble. A held stick at the centre adds nothing.
            if (joystick.isPointerDown && joystick.JoystickPosition != Vector2.zero)
            {
                swimTimer += Time.deltaTime;
                if (swimTimer >= targetSwimTime)
                {
                    ShowBubble();
                }
            }
        }

        public override void OnEnd()
        {
            BranoVex.Util.Debug.Log("OnEnd");
            // Set before OnCompleted so isCompleted already reads true when completion is
            // reported.
            ChangeStep(Step.COMPLETE);
            MonoSingleton<TutorialGameUI>.Instance.EnableMovementControl(false);
            DirectionArrows.SetActive(false);
            MonoSingleton<TutorialUI>.Instance.bubble.Show(false);
            MonoSingleton<TutorialUI>.Instance.SetHeader(string.Empty);
            MonoSingleton<TutorialUI>.Instance.SetDescription(string.Empty);
            OnCompleted();
        }
    }
}
