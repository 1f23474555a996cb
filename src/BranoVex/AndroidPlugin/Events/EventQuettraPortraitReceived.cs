using BranoVex.EventDispatcher;

namespace BranoVex.AndroidPlugin.Events
{
	public class EventQuettraPortraitReceived : DispatchedEvent
	{
		public string Portrait { get; private set; }
	}
}
