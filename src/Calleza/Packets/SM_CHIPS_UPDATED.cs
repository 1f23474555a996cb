/*
 * Sends one long chip total with no base call, so that value is the whole payload read or written
 * by this class.
 */
namespace Calleza.Packets
{
    using BranoVex.Network;
    using BranoVex.Network.Buffer;
    using BranoVex.Network.Packets;

    public class SM_CHIPS_UPDATED : Packet
    {
        public long chips;

        public SM_CHIPS_UPDATED() { }

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            // Read as a long to match WriteLong in WritePacketData.
            this.chips = protocol.ReadLong(buffer);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            protocol.WriteLong(buffer, this.chips);
        }
    }
}
