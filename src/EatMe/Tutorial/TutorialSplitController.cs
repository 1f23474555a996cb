/*
 * Runs the split step of the tutorial. OnStart makes sure food exists, spawns the player fish,
 * turns on the split button and movement, shows the localized texts and enters SPLIT_1. Split
 * events from the world service raise SplitCount; the first one moves to SHOW_BUBBLE, clears the
 * texts and starts WaitForSecondToEnd(3). OnEnd unsubscribes, hides the bubble and marks COMPLETE,
 * which is what isCompleted reports.
 */
using EatMe.Scripts.GameData;
using EatMe.Scripts.Util;
using BranoVex;
using BranoVex.EventDispatcher;
using Calleza.Packets;
using SmartLocalization;
using UnityEngine;

namespace EatMe.Tutorial {
    public class TutorialSplitController : TutorialBaseController {

        public enum Step {
            NONE,
            SPLIT_1,
            SHOW_BUBBLE,
            COMPLETE,
        }

        public Step currentStep;
        public int SplitCount = 0;

        public override TutorialState state => TutorialState.SPLIT;
        public override bool isCompleted => currentStep == Step.COMPLETE;

        public override void OnStart () {
            // Food is spawned only when none is left, so starting this step again does not add
            // another 100.
            if (MonoSingleton<TutorialFoodSpawner>.Instance.TotalFood == 0) {
                MonoSingleton<TutorialFoodSpawner>.Instance.SpwanFoods(100);
            }
            // This handler is removed in OnEnd; without that, later splits would still raise
            // SplitCount here.
            MonoSingleton<TutorialWorldService>.Instance.OnSplitEvent += OnSplit;
            MonoSingleton<TutorialWorldService>.Instance.SpawnPlayerFish(50);
            MonoSingleton<TutorialGameUI>.Instance.EnableSplitButton(true, true);
            MonoSingleton<TutorialGameUI>.Instance.EnableMovementControl(true);
            MonoSingleton<TutorialUI>.Instance.SetHeader(LanguageManager.Instance.GetTextValue("TutorialSplitHeader"));
            MonoSingleton<TutorialUI>.Instance.SetDescription(LanguageManager.Instance.GetTextValue("TutorialSplitDesc"));
            SplitCount = 0;
            ChangeStep (Step.SPLIT_1);
        }

        public override void OnUpdate () {
            if (currentStep == Step.SPLIT_1 && SplitCount == 1) {
                OnFirstSplit();
            }
        }

        public override void OnEnd () {
            MonoSingleton<TutorialWorldService>.Instance.OnSplitEvent -= OnSplit;
            MonoSingleton<TutorialUI>.Instance.bubble.Show(false);
            ChangeStep (Step.COMPLETE);
            OnCompleted();
        }

        private void ChangeStep (Step step) {
            currentStep = step;
        }

        private void OnFirstSplit () {
            ShowBubble();
            MonoSingleton<TutorialGameUI>.Instance.DisableSpriteBing();
        }

        private void ShowBubble () {
            ChangeStep(Step.SHOW_BUBBLE);
            MonoSingleton<TutorialUI>.Instance.SetHeader(string.Empty);
            MonoSingleton<TutorialUI>.Instance.SetDescription(string.Empty);
            StartCoroutine(WaitForSecondToEnd(3));
        }

        private void OnSplit () {
            // Only SPLIT_1 lies strictly between NONE and SHOW_BUBBLE, so splits after the first
            // one, or before OnStart, are not counted. Calling OnUpdate right away handles the
            // first split inside the event itself.
            if (currentStep > Step.NONE && currentStep < Step.SHOW_BUBBLE) {
                SplitCount++;
                OnUpdate();
            }
        }
    }
}
