namespace BranoVex.Network.Packets
{
    /// <summary>A packet a connection sends before the client is fully loaded (authenticated); others wait until then.</summary>
    public interface PreloadingPacket
    {
    }
}
