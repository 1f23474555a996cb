using System;
using System.Collections;
using System.Collections.Generic;
using EatMe.Scripts.Util;
using UnityEngine;

namespace BranoVex.Util.TaskManager
{
    /// <summary>Runs tasks on the main thread in Update; they may be added from any thread (socket callbacks do).</summary>
    public class UnityTaskManager : MonoSingleton<UnityTaskManager>
    {
        private readonly List<KeyValuePair<Task, long>> added = new List<KeyValuePair<Task, long>>();
        private readonly List<Task> tasks = new List<Task>();

        public SingleTask AddTask(Action action)
        {
            return AddTask(action, 0);
        }

        public SingleTask AddTask(Action action, long delayMs)
        {
            return Add(new SingleTask(action), delayMs);
        }

        public RepeatableTask AddRepetableTask(Func<bool> action)
        {
            return AddRepetableTask(action, 0, true);
        }

        public RepeatableTask AddRepetableTask(Func<bool> action, long intervalMs)
        {
            return AddRepetableTask(action, intervalMs, false);
        }

        public RepeatableTask AddRepetableTask(Func<bool> action, long intervalMs, bool runImmediately)
        {
            return Add(new RepeatableTask(action, intervalMs), runImmediately ? 0 : intervalMs);
        }

        public void StartWaitForEndOfFrame(Action action)
        {
            StartCoroutine(WaitForEndOfFrame(action));
        }

        private IEnumerator WaitForEndOfFrame(Action action)
        {
            yield return new WaitForEndOfFrame();
            action();
        }

        private T Add<T>(T task, long delayMs) where T : Task
        {
            lock (added)
            {
                added.Add(new KeyValuePair<Task, long>(task, delayMs));
            }
            return task;
        }

        private void Update()
        {
            float now = Time.unscaledTime;
            lock (added)
            {
                foreach (var pair in added)
                {
                    pair.Key.DueTime = now + pair.Value / 1000f;
                    tasks.Add(pair.Key);
                }
                added.Clear();
            }

            int count = tasks.Count;
            for (int i = 0; i < count; i++)
            {
                var task = tasks[i];
                if (task.IsCancelled || task.DueTime > now)
                {
                    continue;
                }
                bool again = false;
                try
                {
                    again = task.Run();
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogError("Task failed: " + e);
                }
                if (again)
                {
                    task.DueTime = now + ((RepeatableTask)task).IntervalMs / 1000f;
                }
                else
                {
                    task.Cancel();
                }
            }
            tasks.RemoveAll(t => t.IsCancelled);
        }
    }
}
