/*
 * Writes game invitations as a count followed by length-prefixed entries, and reads them back
 * through the packet factory. When writing, each entry's length is filled in after its body is
 * written. When reading, that length moves the cursor to the next entry.
 */
namespace Calleza.Packets
{
    using BranoVex.Network;
    using BranoVex.Network.Buffer;
    using BranoVex.Network.Packets;

    public class SM_ALL_GAME_REQUESTS : Packet
    {
        public GameInvitationPD[] invites;

        public SM_ALL_GAME_REQUESTS() { }

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            this.invites = new GameInvitationPD[buffer.getShort()];
            for (int i = 0; i < this.invites.Length; i++)
            {
                int packetLength = protocol.ReadShort(buffer);
                int pos = buffer.Position;
                this.invites[i] = (GameInvitationPD) pf.CreatePacket(buffer, null);
                // Seeking from the saved start keeps later entries aligned even if CreatePacket
                // consumed a different number of bytes than the stored length.
                buffer.position(pos + packetLength);
            }
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            protocol.WriteShort(buffer, this.invites.Length);
            for (int i = 0; i < this.invites.Length; i++)
            {
                int lengthPosition = buffer.Position;
                protocol.WriteShort(buffer, 0);
                int bodyStart = buffer.Position;
                this.invites[i].SetPacketId(pf.GetPacketId(this.invites[i]));
                this.invites[i].WritePacketBody(protocol, buffer, pf);
                int endPosition = buffer.Position;
                // Example: the placeholder is at 10 and the body runs from 12 to 40, so 28 is
                // written at 10 and the cursor returns to 40.
                buffer.position(lengthPosition);
                protocol.WriteShort(buffer, endPosition - bodyStart);
                buffer.position(endPosition);
            }
        }
    }
}
