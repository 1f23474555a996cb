namespace Calleza.Packets
{
    using BranoVex.Network;
    using BranoVex.Network.Buffer;
    using BranoVex.Network.Packets;

    public class SM_FRIEND_PENDING_REQUESTS : Packet
    {
        public FriendDataBasePD[] pendingRequests;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            this.pendingRequests = new FriendDataBasePD[buffer.getShort()];
            for (int i = 0; i < this.pendingRequests.Length; i++) {
                int size = protocol.ReadShort(buffer);
                int end = buffer.Position + size;
                this.pendingRequests[i] = (FriendDataBasePD) pf.CreatePacket(buffer, null);
                buffer.position(end);
            }
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            protocol.WriteShort(buffer, this.pendingRequests.Length);
            for (int i = 0; i < this.pendingRequests.Length; i++) {
                int sizePosition = buffer.Position;
                int lengthPosition = buffer.Position;
                protocol.WriteShort(buffer, 0);
                int bodyStart = buffer.Position;
                this.pendingRequests[i].SetPacketId(pf.GetPacketId(this.pendingRequests[i]));
                this.pendingRequests[i].WritePacketBody(protocol, buffer, pf);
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
}
