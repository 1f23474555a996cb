using System;
using BranoVex.Util;
using EatMe.Analytics;

namespace EatMe.Tutorial {
    // Times each tutorial step (kept in PlayerPrefs across sessions, pauses excluded) and reports it when the step ends.
    public class TutorialAnalyticService : Singleton<TutorialAnalyticService> {
        public void StartTutorial(TutorialState state) {
            TutorialTimeLog log = Load(state);
            if (!log.isStarted) {
                log.startTime = DateTime.UtcNow.Ticks;
                log.Save();
                Singleton<AnalyticsService>.Instance.StartEvent(ClientAnalyticEvent.TUTORIAL_STEP.ToString(), state.ToString());
            }
        }

        public void PauseTutorial(bool isPaused, TutorialState state) {
            TutorialTimeLog log = Load(state);
            if (log.isStarted && !log.isCompleted)
                log.Pause(isPaused);
        }

        public void CompleteTutorial(TutorialState state) {
            TutorialTimeLog log = Load(state);
            if (log.isCompleted)
                return;

            if (!log.isStarted)
                log.startTime = DateTime.UtcNow.Ticks;
            log.endTime = DateTime.UtcNow.Ticks;
            log.Save();
            Singleton<AnalyticsService>.Instance.SendProgressionEventWithScore(ClientAnalyticEvent.TUTORIAL_STEP, state.ToString(), (int)log.timeUsedInSec);
        }

        private static TutorialTimeLog Load(TutorialState state) {
            TutorialTimeLog log = new TutorialTimeLog { state = state };
            log.Load();
            return log;
        }
    }
}
