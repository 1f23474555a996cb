using BranoVex.Network.Buffer;
using BranoVex.Network.Crypto;

namespace BranoVex.Network.Packets
{
    public interface IPacketFactory
    {
        Packet CreatePacket(ByteBuffer readBuffer, CryptContext cryptContext = null);
        PacketId GetPacketId(Packet packet);
    }
}
