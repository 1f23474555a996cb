/*
 * Wraps a single game invitation with the same length-prefixed framing used for invitation lists,
 * but without a count.
 */
namespace Calleza.Packets
{
    using BranoVex.Network;
    using BranoVex.Network.Buffer;
    using BranoVex.Network.Packets;

    public class SM_INVITED_TO_TABLE : Packet
    {
        public GameInvitationPD invitation;

        public SM_INVITED_TO_TABLE() { }

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            int packetLength = protocol.ReadShort(buffer);
            int pos = buffer.Position;
            // The cast assumes the factory yields a GameInvitationPD; any other packet type makes
            // it throw InvalidCastException.
            this.invitation = (GameInvitationPD) pf.CreatePacket(buffer, null);
            buffer.position(pos + packetLength);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            int lengthPosition = buffer.Position;
            // Zero is a placeholder: the real body length is written here once the invitation body
            // has been serialized, and then the cursor returns to the end.
            protocol.WriteShort(buffer, 0);
            int bodyStart = buffer.Position;
            this.invitation.SetPacketId(pf.GetPacketId(this.invitation));
            this.invitation.WritePacketBody(protocol, buffer, pf);
            int endPosition = buffer.Position;
            buffer.position(lengthPosition);
            protocol.WriteShort(buffer, endPosition - bodyStart);
            buffer.position(endPosition);
        }
    }
}
