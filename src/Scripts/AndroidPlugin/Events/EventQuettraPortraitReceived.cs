using BranoVex.EventDispatcher;

namespace BranoVex.AndroidPlugin.Events
{
	public class EventQuettraPortraitReceived : DispatchedEvent
	{
		public EventQuettraPortraitReceived(string portrait)
		{
			Portrait = portrait;
		}

		public string Portrait { get; private set; }
	}
}
