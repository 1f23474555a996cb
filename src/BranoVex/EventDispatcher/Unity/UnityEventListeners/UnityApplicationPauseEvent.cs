namespace BranoVex.EventDispatcher.Unity.UnityEventListeners
{
    public class UnityApplicationPauseEvent : DispatchedEvent
    {
        public UnityApplicationPauseEvent(bool isPaused)
        {
            IsPaused = isPaused;
        }

        public bool IsPaused { get; private set; }
    }
}
