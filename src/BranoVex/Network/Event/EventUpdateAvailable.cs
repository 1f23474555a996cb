/*
 * Payload-free event that signals an available update to dispatcher listeners.
 */
using BranoVex.EventDispatcher;

namespace BranoVex.Network.Event
{
    public class EventUpdateAvailable : DispatchedEvent
    {
    }
}
