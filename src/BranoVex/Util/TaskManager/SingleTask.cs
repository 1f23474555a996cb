using System;

namespace BranoVex.Util.TaskManager
{
    public class SingleTask : Task
    {
        private readonly Action action;

        internal SingleTask(Action action)
        {
            this.action = action;
        }

        internal override bool Run()
        {
            action();
            return false;
        }
    }
}
