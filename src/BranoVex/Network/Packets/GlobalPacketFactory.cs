/*
 * Concrete APacketFactory whose constructor adds no packet registrations.
 */
using Calleza.Packets;


namespace BranoVex.Network.Packets
{
    public class GlobalPacketFactory : APacketFactory
    {
        public GlobalPacketFactory() { }
    }
}
