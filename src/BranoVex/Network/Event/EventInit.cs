/*
 * Payload-free dispatched event named for initialisation; it carries no data.
 */
using BranoVex.EventDispatcher;

namespace BranoVex.Network.Event
{
    public class EventInit : DispatchedEvent
    {
    }
}
