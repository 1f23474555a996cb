namespace Calleza.Packets
{
    using BranoVex.Network;
    using BranoVex.Network.Buffer;
    using BranoVex.Network.Packets;

    public class CM_FRIEND_INVITATION_RESPONSE : MSPacket
    {
        public long inviterId;
        public bool accept;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            this.inviterId = protocol.ReadLong(buffer);
            this.accept = protocol.ReadBool(buffer);
            base.ReadPacketData(protocol, buffer, pf);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            protocol.WriteLong(buffer, this.inviterId);
            protocol.WriteBool(buffer, this.accept);
            base.WritePacketData(protocol, buffer, pf);
        }
    }
}
