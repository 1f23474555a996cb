/*
 * Carries no fields, and both overrides are empty with no base call, so this packet reads and
 * writes no payload of its own.
 */
namespace Calleza.Packets
{
    using BranoVex.Network;
    using BranoVex.Network.Buffer;
    using BranoVex.Network.Packets;

    public class SM_HIDE_ADS : Packet
    {
        public SM_HIDE_ADS() { }

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) { }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) { }
    }
}
