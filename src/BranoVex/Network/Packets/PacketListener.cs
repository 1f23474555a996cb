using System;

namespace BranoVex.Network.Packets
{
    /// <summary>
    /// Marks methods that DefaultPacketReceivedService.RegisterPacketListeners registers as packet
    /// handlers.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class PacketListener : Attribute { }
}
