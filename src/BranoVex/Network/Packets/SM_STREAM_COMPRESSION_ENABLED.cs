using BranoVex.Network.Buffer;

namespace BranoVex.Network.Packets
{
    public class SM_STREAM_COMPRESSION_ENABLED : Packet
    {
        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) { }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) { }
    }
}
