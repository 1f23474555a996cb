/*
 * Server reply to a fishbowl slot unlock, carrying the slot id and an unlock result. It derives
 * from Packet and does not call base, so the payload is only the slot byte followed by the result
 * byte.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using Calleza.Enums;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    /* ONEWAY {
        "direction" : "s2c",
        "packetId" : "SM_UNLOCK_FISHBOWL_SLOT"
    }
    */
    public class SM_UNLOCK_FISHBOWL_SLOT : Packet
    {
        public sbyte slotId;

        public FishBowlUnlockResult result;

        public SM_UNLOCK_FISHBOWL_SLOT()
        {
        }

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            slotId = protocol.ReadSByte(buffer);
            // The result comes after the slot. It is written as a byte cast from the enum and read
            // back through ReadEnum, so both sides must keep this order.
            result = (FishBowlUnlockResult) protocol.ReadEnum(buffer, typeof (FishBowlUnlockResult));
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteSByte(buffer, slotId);
            protocol.WriteByte(buffer, (byte) result);
        }
    }
}
