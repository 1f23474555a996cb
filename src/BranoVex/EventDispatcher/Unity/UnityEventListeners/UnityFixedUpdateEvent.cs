namespace BranoVex.EventDispatcher.Unity.UnityEventListeners
{
    public class UnityFixedUpdateEvent : DispatchedEvent
    {
    }
}
