/*
 * Encodes a list of long ids as a count followed by that many longs, and decodes it back into a
 * newly sized array before the MSPacket base step runs.
 */
namespace Calleza.Packets
{
    using BranoVex.Network;
    using BranoVex.Network.Buffer;
    using BranoVex.Network.Packets;

    public class CM_INVITE_TO_TABLE : MSPacket
    {
        public long[] friendIds;

        public CM_INVITE_TO_TABLE() { }

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            // The array is sized from the leading count before any id is read, so a count of 3
            // allocates three slots and the loop then reads exactly three longs.
            this.friendIds = new long[buffer.getShort()];
            for (int i = 0; i < this.friendIds.Length; i++)
            {
                this.friendIds[i] = protocol.ReadLong(buffer);
            }

            base.ReadPacketData(protocol, buffer, pf);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            // friendIds must be set before sending, because its Length is read here; an empty
            // array writes a count of 0 and no longs.
            protocol.WriteShort(buffer, this.friendIds.Length);
            for (int i = 0; i < this.friendIds.Length; i++)
            {
                protocol.WriteLong(buffer, this.friendIds[i]);
            }

            base.WritePacketData(protocol, buffer, pf);
        }
    }
}
