/*
 * Answers a table invitation with the inviter's long id and an accept flag, written and read in
 * that order, then runs the MSPacket base step.
 */
namespace Calleza.Packets
{
    using BranoVex.Network;
    using BranoVex.Network.Buffer;
    using BranoVex.Network.Packets;

    public class CM_TABLE_INVITATION_RESPONSE : MSPacket
    {
        public long inviterId;
        public bool accepted;

        public CM_TABLE_INVITATION_RESPONSE() { }

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            // The id is read before the flag to match WritePacketData; swapping the order on one
            // side only would misread both values.
            this.inviterId = protocol.ReadLong(buffer);
            this.accepted = protocol.ReadBool(buffer);

            base.ReadPacketData(protocol, buffer, pf);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            protocol.WriteLong(buffer, this.inviterId);
            protocol.WriteBool(buffer, this.accepted);

            base.WritePacketData(protocol, buffer, pf);
        }
    }
}
