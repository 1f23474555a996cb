using System;

namespace BranoVex.Util.TaskManager
{
    public class RepeatableTask : Task
    {
        private readonly Func<bool> action;
        internal readonly long IntervalMs;

        internal RepeatableTask(Func<bool> action, long intervalMs)
        {
            this.action = action;
            IntervalMs = intervalMs;
        }

        internal override bool Run()
        {
            return action();
        }
    }
}
