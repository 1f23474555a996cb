namespace Calleza.Packets
{
    using BranoVex.Network;
    using BranoVex.Network.Buffer;
    using BranoVex.Network.Packets;

    public class SM_FRIEND_INVITATION : Packet
    {
        public FriendDataBasePD inviterData;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            int size = protocol.ReadShort(buffer);
            int end = buffer.Position + size;
            this.inviterData = (FriendDataBasePD) pf.CreatePacket(buffer, null);
            buffer.position(end);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            int sizePosition = buffer.Position;
            int lengthPosition = buffer.Position;
            protocol.WriteShort(buffer, 0);
            int bodyStart = buffer.Position;
            this.inviterData.SetPacketId(pf.GetPacketId(this.inviterData));
            this.inviterData.WritePacketBody(protocol, buffer, pf);
            int endPosition = buffer.Position;
            buffer.position(lengthPosition);
            protocol.WriteShort(buffer, endPosition - bodyStart);
            buffer.position(endPosition);
            int end = buffer.Position;
            buffer.position(sizePosition);
            protocol.WriteShort(buffer, end - sizePosition - 2);
            buffer.position(end);
        }
    }
}
