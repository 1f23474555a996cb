namespace BranoVex.Util.TaskManager
{
    /// <summary>Work that UnityTaskManager runs on the main thread. IsCancelled: cancelled or finished, it will not run again.</summary>
    public abstract class Task
    {
        private volatile bool cancelled;

        internal float DueTime;

        public bool IsCancelled
        {
            get { return cancelled; }
        }

        public void Cancel()
        {
            cancelled = true;
        }

        /// <summary>Runs the task once; returns whether it is to run again.</summary>
        internal abstract bool Run();
    }
}
