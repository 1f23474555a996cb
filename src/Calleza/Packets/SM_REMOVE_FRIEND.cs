/*
 * Sends one long id for the removed friend, written and read with no base call, so the long makes
 * up the whole payload.
 */
namespace Calleza.Packets
{
    using BranoVex.Network;
    using BranoVex.Network.Buffer;
    using BranoVex.Network.Packets;

    public class SM_REMOVE_FRIEND : Packet
    {
        public long removedFriendId;

        public SM_REMOVE_FRIEND() { }

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            // The id is read as a long to match the WriteLong call in WritePacketData.
            this.removedFriendId = protocol.ReadLong(buffer);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            protocol.WriteLong(buffer, this.removedFriendId);
        }
    }
}
