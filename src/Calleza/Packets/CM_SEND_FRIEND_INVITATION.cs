namespace Calleza.Packets
{
    using BranoVex.Network;
    using BranoVex.Network.Buffer;
    using BranoVex.Network.Packets;

    public class CM_SEND_FRIEND_INVITATION : MSPacket
    {
        public long invitedId;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            this.invitedId = protocol.ReadLong(buffer);
            base.ReadPacketData(protocol, buffer, pf);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            protocol.WriteLong(buffer, this.invitedId);
            base.WritePacketData(protocol, buffer, pf);
        }
    }
}
