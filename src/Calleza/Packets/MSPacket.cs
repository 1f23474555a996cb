/*
 * Base that packets chain to after writing their own fields; its read and write overrides are
 * empty, so those base calls add no bytes.
 */
namespace Calleza.Packets
{
    using BranoVex.Network;
    using BranoVex.Network.Buffer;
    using BranoVex.Network.Packets;

    public class MSPacket : Packet
    {
        public MSPacket() { }

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) { }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) { }
    }
}
