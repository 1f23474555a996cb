using MilaDex.BranoVex.Network;

namespace BranoVex.Network.Packets
{
    public interface PacketReceivedService
    {
        long PacketsReceived { get; }
        void HandleReceivedPacket(ReadStateObject readStateObject, SocketContext socketContext);
        void RegisterPacketListeners(object objectInstance);
    }
}
