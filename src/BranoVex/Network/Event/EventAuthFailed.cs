/*
 * Event carrying an authentication failure's error text and details to listeners on the global
 * event dispatcher.
 */
using BranoVex.EventDispatcher;

namespace BranoVex.Network.Event
{
    public class EventAuthFailed : DispatchedEvent
    {
        public EventAuthFailed(string error, string details) 
        {
            this.Error = error;
            this.Details = details;
        }

        public string Error { get; private set; }
        public string Details { get; private set; }
    }
}
