using UnityEngine;

namespace BranoVex.EventDispatcher.Unity.UnityEventListeners
{
    /// <summary>Broadcasts Unity's frame and application messages through the GED; one lives in the first scene.</summary>
    public class UnityEventBroadcaster : MonoBehaviour
    {
        private readonly UnityUpdateEvent updateEvent = new UnityUpdateEvent();
        private readonly UnityFixedUpdateEvent fixedUpdateEvent = new UnityFixedUpdateEvent();

        private void Update()
        {
            GlobalEventDispatcher.GED.BroadcastEvent(updateEvent);
        }

        private void FixedUpdate()
        {
            GlobalEventDispatcher.GED.BroadcastEvent(fixedUpdateEvent);
        }

        private void OnApplicationPause(bool paused)
        {
            GlobalEventDispatcher.GED.BroadcastEvent(new UnityApplicationPauseEvent(paused));
        }

        private void OnApplicationQuit()
        {
            GlobalEventDispatcher.GED.BroadcastEvent(new UnityApplicationQuitEvent());
        }
    }
}
