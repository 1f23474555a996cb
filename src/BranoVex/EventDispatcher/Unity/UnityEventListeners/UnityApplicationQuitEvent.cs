namespace BranoVex.EventDispatcher.Unity.UnityEventListeners
{
    public class UnityApplicationQuitEvent : DispatchedEvent
    {
    }
}
