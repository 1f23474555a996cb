/*
 * Adds a string to the analytics event packet and puts it ahead of everything the parent writes,
 * so the wire order is value, then the event byte, then MSPacket data.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class CM_CLIENT_EVENT_WITH_VALUE : CM_CLIENT_EVENT
    {
        public string value;

        public CM_CLIENT_EVENT_WITH_VALUE()
        {
        }

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            // Reading the string before calling base matches WritePacketData. Swapping the two
            // would misparse the event byte.
            value = protocol.ReadString(buffer);
            base.ReadPacketData(protocol, buffer, pf);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteString(buffer, value);
            base.WritePacketData(protocol, buffer, pf);
        }
    }
}
