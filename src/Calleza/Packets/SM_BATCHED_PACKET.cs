/*
 * Carries any mix of packets in one message, framed as a count followed by a two-byte length per
 * packet that covers only its body. The packet factory creates each packet when reading.
 */
namespace Calleza.Packets
{
    using BranoVex.Network;
    using BranoVex.Network.Buffer;
    using BranoVex.Network.Packets;

    public class SM_BATCHED_PACKET : Packet
    {
        public Packet[] packets;

        public SM_BATCHED_PACKET() { }

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            this.packets = new Packet[buffer.getShort()];
            for (int i = 0; i < this.packets.Length; i++)
            {
                int packetLength = protocol.ReadShort(buffer);
                int pos = buffer.Position;
                // Elements are whatever type the factory resolves, so no cast is applied, unlike
                // the typed invitation and leaderboard lists.
                this.packets[i] = pf.CreatePacket(buffer, null);
                buffer.position(pos + packetLength);
            }
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            protocol.WriteShort(buffer, this.packets.Length);
            for (int i = 0; i < this.packets.Length; i++)
            {
                int lengthPos = buffer.Position;
                protocol.WriteShort(buffer, 0);
                int start = buffer.Position;
                // Each packet is given the id the factory maps it to before its body is written.
                this.packets[i].SetPacketId(pf.GetPacketId(this.packets[i]));
                this.packets[i].WritePacketBody(protocol, buffer, pf);
                int end = buffer.Position;
                buffer.position(lengthPos);
                protocol.WriteShort(buffer, end - start);
                buffer.position(end);
            }
        }
    }
}
