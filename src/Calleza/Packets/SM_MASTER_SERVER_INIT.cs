/*
 * Carries one long serverTime value, written and read with no base call, so that long is the whole
 * payload handled in this class.
 */
namespace Calleza.Packets
{
    using BranoVex.Network;
    using BranoVex.Network.Buffer;
    using BranoVex.Network.Packets;

    public class SM_MASTER_SERVER_INIT : Packet
    {
        public long serverTime;

        public SM_MASTER_SERVER_INIT() { }

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            // Read as a long to match WriteLong on the write side.
            this.serverTime = protocol.ReadLong(buffer);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            protocol.WriteLong(buffer, this.serverTime);
        }
    }
}
