/*
 * One reward given when a fishbowl opens: a reward type, a short amount and an int extra amount.
 * It derives from Packet and never calls base, so its payload is exactly these three fields in
 * order.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using Calleza.Enums;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class FishBowlOpenReward : Packet
    {
        public FishBowlRewardType type;
        public short value;
        public int extraValue;

        public FishBowlOpenReward()
        {
        }

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            // The type is written as a byte cast from the enum and read back through ReadEnum. The
            // short and then the int must stay in this order on both sides.
            type = (FishBowlRewardType) protocol.ReadEnum(buffer, typeof (FishBowlRewardType));
            value = protocol.ReadShort(buffer);
            extraValue = protocol.ReadInt(buffer);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteByte(buffer, (byte) type);
            protocol.WriteShort(buffer, value);
            protocol.WriteInt(buffer, extraValue);
        }
    }
}
