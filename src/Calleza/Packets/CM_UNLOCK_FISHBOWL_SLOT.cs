/*
 * Client request to unlock one fishbowl slot, sent as a signed-byte slot id followed by MSPacket's
 * own data.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    /* ONEWAY {
        "direction" : "c2s",
        "packetId" : "CM_UNLOCK_FISHBOWL_SLOT"
    }
    */
    public class CM_UNLOCK_FISHBOWL_SLOT : MSPacket
    {
        public sbyte slotId;

        public CM_UNLOCK_FISHBOWL_SLOT()
        {
        }

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            // The slot is read before base so the read stays in step with the writer. A reordering
            // would shift every field that follows.
            slotId = protocol.ReadSByte(buffer);
            base.ReadPacketData(protocol, buffer, pf);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteSByte(buffer, slotId);
            base.WritePacketData(protocol, buffer, pf);
        }
    }
}
