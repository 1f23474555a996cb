/*
 * Client-to-server packet that carries one analytics event kind. It writes its own field first and
 * then calls MSPacket for the data that follows, so the event byte comes before the base payload.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using Calleza.Enums;

namespace Calleza.Packets
{
    /* ONEWAY {
        "direction" : "c2s",
        "packetId" : "CM_CLIENT_EVENT"
    }
    */
    public class CM_CLIENT_EVENT : MSPacket
    {
        public AnalyticEvent type;

        public CM_CLIENT_EVENT()
        {
        }

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            // Reading must follow the write order: the enum is read first, and only then does the
            // MSPacket base read its own data.
            type = (AnalyticEvent) protocol.ReadEnum(buffer, typeof (AnalyticEvent));
            base.ReadPacketData(protocol, buffer, pf);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteByte(buffer, (byte) type);
            base.WritePacketData(protocol, buffer, pf);
        }
    }
}
