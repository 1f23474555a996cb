/*
 * Records how long one tutorial state took, stored in PlayerPrefs as a pipe-separated string under
 * a key per state. All times are UTC tick counts, and time spent paused is summed into pauseTimer
 * and subtracted from the elapsed time.
 */
using System;
using UnityEngine;

namespace EatMe.Tutorial {
    public class TutorialTimeLog {
        public TutorialState state;
        public long startTime;
        public long endTime;
        public long pauseTimer;
        public long lastLeaveTime;
        public string key => string.Format("TimeLog_{0}", state);

        public bool isStarted => startTime > 0;
        public bool isCompleted => isStarted && endTime > 0;
        /// <summary>
        /// Elapsed time is end time, or now while still running, minus the start and the paused
        /// ticks, and 0 before start: start 1000, end 5000 and pause 500 give 3500 ticks.
        /// </summary>
        public long timeUsedTicks => isStarted ? (isCompleted ? endTime : DateTime.UtcNow.Ticks) - startTime - pauseTimer : 0;
        public double timeUsedInSec => new TimeSpan(timeUsedTicks).TotalSeconds;

        public override string ToString () {
            // SetData reads back indices 1 to 4 only; the state at index 0 is not parsed, since
            // the key already identifies it.
            return string.Format("{0}|{1}|{2}|{3}|{4}", (int)state, startTime, endTime, pauseTimer, lastLeaveTime);
        }

        public void SetData (string data) {
            string[] fields = data.Split('|');
            startTime = long.Parse(fields[1]);
            endTime = long.Parse(fields[2]);
            pauseTimer = long.Parse(fields[3]);
            lastLeaveTime = long.Parse(fields[4]);
        }

        public void Load () {
            // With nothing saved, the default is the current fields serialised, so Load leaves
            // them unchanged.
            string defaultData = PlayerPrefs.GetString(key, ToString());
            SetData(defaultData);
        }

        public void Save () {
            PlayerPrefs.SetString(key, ToString());
            PlayerPrefs.Save();
        }

        public void Pause (bool isPaused) {
            if (isPaused) {
                lastLeaveTime = DateTime.UtcNow.Ticks;
            } else {
                // A resume adds the away gap once, then clears lastLeaveTime, so repeated resumes
                // do not count it twice; a resume with no earlier pause adds nothing.
                if (lastLeaveTime > 0) {
                    pauseTimer += DateTime.UtcNow.Ticks - lastLeaveTime;
                    lastLeaveTime = 0;
                }
            }
            Save();
        }
    }
}
