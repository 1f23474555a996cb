/*
 * Runs the poo tutorial step. Restart spawns the player fish, sets the texts and buttons, and one
 * second later spawns a larger computer fish driven by TutorialPooFishController. Each poo the
 * computer fish eats during the POO step is counted, and the second one sends the fish away, shows
 * a bubble and ends the step after 3 s. If the player dies, every handler is unsubscribed, a
 * try-again header shows, the controls are switched off, and Restart runs again after 3 s. OnEnd
 * marks the step complete, removes the controller and the computer fish, and reports completion to
 * the base class.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Calleza.Enums;
using BranoVex.Util;
using SmartLocalization;

namespace EatMe.Tutorial {

    public class TutorialPooController : TutorialBaseController {
        public enum Step {
            NONE,
            POO,
            SHOW_BUBBLE,
            COMPLETE
        }
        public TutorialPooController.Step currentStep;
        /// <summary>
        /// Poos eaten by the computer fish in the current attempt. Restart resets it to zero.
        /// </summary>
        private int EatPooCount = 0;
        /// <summary>
        /// Added to the computer fish on its first spawn, then reused across restarts by clearing
        /// its leaving flag.
        /// </summary>
        private TutorialPooFishController pooFishController;
        public float radius;
        public Vector3 center;
        public Vector3 currentPosition;
        public float timer;
        public float angle;
        public float speed = 1;

        public override TutorialState state {
            get {
                return TutorialState.POO;
            }
        }

        public override bool isCompleted {
            get {
                return currentStep == Step.COMPLETE;
            }
        }

        public override void OnStart() {
            Restart();
            ChangeStep(Step.POO);
        }

        /// <summary>
        /// Runs at start and after each death. It subscribes OnPlayerDead again each time, and
        /// OnPlayerDead, ShowBubble and Skip each remove that subscription, so it is never doubled.
        /// </summary>
        void Restart() {
            radius = 50;
            speed = 10;
            currentPosition = Vector3.zero;
            center = Vector3.zero;
            timer = 0;
            angle = 0;
            MonoSingleton<TutorialWorldService>.Instance.SpawnPlayerFish(100, 0);

            MonoSingleton<TutorialWorldService>.Instance.OnPlayerDeadEvent += OnPlayerDead;

            MonoSingleton<TutorialUI>.Instance.SetHeader(LanguageManager.Instance.GetTextValue("TutorialPooHeader"));
            MonoSingleton<TutorialUI>.Instance.SetDescription(LanguageManager.Instance.GetTextValue("TutorialPooDesc"));
            MonoSingleton<TutorialGameUI>.Instance.EnableMovementControl(true);
            MonoSingleton<TutorialGameUI>.Instance.EnableSplitButton(false, false);
            MonoSingleton<TutorialGameUI>.Instance.EnablePooButton(true, true);
            EatPooCount = 0;

            StartCoroutine(DelaySpwanComputerFish(1f));
        }

        /// <summary>
        /// The computer fish gets three times the player's food when the player has exactly 100,
        /// otherwise 1.5 times. For example, 100 gives 300 and 80 gives 120, truncated to short.
        /// The eat-poo and eat-food handlers are attached only here, once the computer fish exists.
        /// </summary>
        IEnumerator DelaySpwanComputerFish(float sec) {
            yield return new WaitForSeconds(sec);

            int playerFoodCount = MonoSingleton<TutorialWorldService>.Instance.PlayerParentFish.FoodCount;
            MonoSingleton<TutorialWorldService>.Instance.SpawnComputerFishForPooTutorial((short)(playerFoodCount * (playerFoodCount == 100 ? 3f : 1.5f)));

            if(pooFishController == null) {
                pooFishController = MonoSingleton<TutorialWorldService>.Instance.ComputerFish.gameObject.AddComponent<TutorialPooFishController>();
            }
            else {
                pooFishController.leaving = false;
            }

            MonoSingleton<TutorialWorldService>.Instance.ComputerFish.OnEatPooEvent += OnComputerFishEatPoo;
            MonoSingleton<TutorialWorldService>.Instance.OnPlayerEatFoodEvent += OnPlayerEatFood;
        }

        /// <summary>
        /// Doubles the computer fish's speed while it is more than 15 units from the player's
        /// parent fish, so it can catch up.
        /// </summary>
        public override void OnUpdate() {
            if(MonoSingleton<TutorialWorldService>.Instance.ComputerFish != null) {
                float distance = Vector3.Distance(MonoSingleton<TutorialWorldService>.Instance.ComputerFish.transform.position, MonoSingleton<TutorialWorldService>.Instance.PlayerParentFish.transform.position);
                MonoSingleton<TutorialWorldService>.Instance.ComputerFish.speedMultiplier = (distance > 15) ? 2 : 1;
            }
        }

        /// <summary>
        /// DestroyImmediate removes the controller component at once, and the field is cleared so
        /// the next spawn adds a new one.
        /// </summary>
        public override void OnEnd() {
            UnityEngine.Debug.Log("ONEND");
            ChangeStep(Step.COMPLETE);
            MonoSingleton<TutorialUI>.Instance.bubble.Show(false);
            DestroyImmediate(pooFishController);
            pooFishController = null;
            MonoSingleton<TutorialWorldService>.Instance.RemoveComputerFish();
            OnCompleted();
        }

        void ChangeStep(Step step) {
            currentStep = step;
        }

        void ShowBubble() {
            ChangeStep(Step.SHOW_BUBBLE);

            MonoSingleton<TutorialUI>.Instance.bubble.SetText(LanguageManager.Instance.GetTextValue("TutorialPooBubble"));
            MonoSingleton<TutorialUI>.Instance.ShowBubbleInSwimmingPosition();
            MonoSingleton<TutorialUI>.Instance.SetHeader(string.Empty);
            MonoSingleton<TutorialUI>.Instance.SetDescription(string.Empty);
            MonoSingleton<TutorialWorldService>.Instance.OnPlayerDeadEvent -= OnPlayerDead;
            MonoSingleton<TutorialWorldService>.Instance.OnPlayerEatFoodEvent -= OnPlayerEatFood;
            RemoveComputerFishEvent();

            StartCoroutine(WaitForSecondToEnd(3f));
        }

        /// <summary>
        /// Only the POO step counts. Once the step has moved on, further poos eaten change nothing.
        /// </summary>
        void OnComputerFishEatPoo() {
            if(currentStep == Step.POO) {
                EatPooCount++;
                if(EatPooCount >= 2) {
                    MonoSingleton<TutorialGameUI>.Instance.DisableSpriteBing();
                    pooFishController.leaving = true;
                    ShowBubble();
                }
            }
        }

        /// <summary>
        /// Keeps the computer fish bigger than the player. If its food drops below the player's
        /// total, it becomes floor(total × 1.1). For example, a total of 150 sets it to 165.
        /// </summary>
        void OnPlayerEatFood() {
            if(MonoSingleton<TutorialWorldService>.Instance.ComputerFish != null) {
                if(MonoSingleton<TutorialWorldService>.Instance.ComputerFish.FoodCount < MonoSingleton<TutorialWorldService>.Instance.PlayerTotalFoodCount) {
                    MonoSingleton<TutorialWorldService>.Instance.ComputerFish.FoodCount = Mathf.FloorToInt(MonoSingleton<TutorialWorldService>.Instance.PlayerTotalFoodCount * 1.1f);
                }
            }
        }

        /// <summary>
        /// Setting leaving sends the computer fish off screen. The input and buttons stay off until
        /// Restart turns them back on.
        /// </summary>
        void OnPlayerDead() {
            MonoSingleton<TutorialWorldService>.Instance.OnPlayerDeadEvent -= OnPlayerDead;
            MonoSingleton<TutorialWorldService>.Instance.OnPlayerEatFoodEvent -= OnPlayerEatFood;
            RemoveComputerFishEvent();
            MonoSingleton<TutorialUI>.Instance.SetHeader(LanguageManager.Instance.GetTextValue("TutorialTryAgain"));
            MonoSingleton<TutorialUI>.Instance.SetDescription(string.Empty);
            pooFishController.leaving = true;
            MonoSingleton<TutorialGameUI>.Instance.EnableMovementControl(false);
            MonoSingleton<TutorialGameUI>.Instance.EnableSplitButton(false, false);
            MonoSingleton<TutorialGameUI>.Instance.EnablePooButton(false, false);
            StartCoroutine(WaitAndRestart(3f));
        }

        IEnumerator WaitAndRestart(float sec) {
            yield return new WaitForSeconds(sec);

            Restart();
        }

        public override void Skip() {
            MonoSingleton<TutorialWorldService>.Instance.OnPlayerDeadEvent -= OnPlayerDead;
            MonoSingleton<TutorialWorldService>.Instance.OnPlayerEatFoodEvent -= OnPlayerEatFood;
            RemoveComputerFishEvent();
            base.Skip();
        }

        /// <summary>
        /// The computer fish spawns only after a delay, so it may not exist yet when this runs.
        /// </summary>
        void RemoveComputerFishEvent() {
            if(MonoSingleton<TutorialWorldService>.Instance.ComputerFish != null) {
                MonoSingleton<TutorialWorldService>.Instance.ComputerFish.OnEatPooEvent -= OnComputerFishEatPoo;
            }
        }

    }
}
