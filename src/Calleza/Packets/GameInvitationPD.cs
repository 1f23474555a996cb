/*
 * Serializes an inviter's long id, display name and second id string in a fixed order, and extends
 * Packet directly rather than MSPacket.
 */
namespace Calleza.Packets
{
    using BranoVex.Network;
    using BranoVex.Network.Buffer;
    using BranoVex.Network.Packets;

    public class GameInvitationPD : Packet
    {
        public long inviterId;
        public string inviterName;
        public string inviterFbId;

        public GameInvitationPD() { }

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            // No base call follows, unlike the MSPacket subclasses, so these three fields are the
            // whole payload handled in this class, read in the same order as they are written.
            this.inviterId = protocol.ReadLong(buffer);
            this.inviterName = protocol.ReadString(buffer);
            this.inviterFbId = protocol.ReadString(buffer);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            protocol.WriteLong(buffer, this.inviterId);
            protocol.WriteString(buffer, this.inviterName);
            protocol.WriteString(buffer, this.inviterFbId);
        }
    }
}
