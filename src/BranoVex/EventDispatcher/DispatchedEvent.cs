namespace BranoVex.EventDispatcher
{
    public abstract class DispatchedEvent
    {
    }
}
