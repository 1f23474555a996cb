/*
 * Base for every wire message. Subclasses implement reading and writing of their own data.
 * WritePacketBody prefixes that data with the id written by the protocol, mirroring
 * APacketFactory.CreatePacket, which reads the id first.
 */
using BranoVex.Network.Buffer;

namespace BranoVex.Network.Packets
{
    public abstract class Packet
    {
        internal PacketId PacketId;

        protected Packet() { }

        public void SetPacketId(PacketId packetId)
        {
            PacketId = packetId;
        }

        internal void ReadPacket(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            ReadPacketData(protocol, buffer, pf);
        }

        protected abstract void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf);

        internal void WritePacket(IProtocol protocol, ByteBuffer byteBuffer, IPacketFactory pf)
        {
            WritePacketData(protocol, byteBuffer, pf);
        }

        public void WritePacketBody(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            // PacketId must already be set, as CreatePacket does through SetPacketId; a null
            // PacketId throws here.
            protocol.WritePacketId(buffer, PacketId.Id);
            WritePacketData(protocol, buffer, pf);
        }

        protected abstract void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf);
    }
}
