/*
 * Carries no fields: both overrides only defer to MSPacket, whose methods are empty, so reading
 * and writing move no payload bytes in this class.
 */
namespace Calleza.Packets
{
    using BranoVex.Network;
    using BranoVex.Network.Buffer;
    using BranoVex.Network.Packets;

    public class MASTER_PING : MSPacket
    {
        public MASTER_PING() { }

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            base.ReadPacketData(protocol, buffer, pf);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            base.WritePacketData(protocol, buffer, pf);
        }
    }
}
