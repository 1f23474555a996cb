namespace BranoVex.Network.Packets
{
    /// <summary>A received packet kept for execution even when the queue is cleared after a disconnection.</summary>
    public interface PacketForceHandledAfterDC
    {
    }
}
