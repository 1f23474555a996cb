namespace BranoVex.EventDispatcher.Unity.UnityEventListeners
{
    public class UnityUpdateEvent : DispatchedEvent
    {
    }
}
