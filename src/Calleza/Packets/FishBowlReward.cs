/*
 * A possible fishbowl reward, made of a type and a min and max amount. It is written as the type
 * byte, the min short and the max short, with no base data.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using Calleza.Enums;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class FishBowlReward : Packet
    {
        public FishBowlRewardType type;
        /// <summary>
        /// Both bounds are shorts, so each lies in -32768 to 32767. Nothing here checks that min is
        /// not above max.
        /// </summary>
        public short min;
        public short max;

        public FishBowlReward()
        {
        }

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            type = (FishBowlRewardType) protocol.ReadEnum(buffer, typeof (FishBowlRewardType));
            min = protocol.ReadShort(buffer);
            max = protocol.ReadShort(buffer);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteByte(buffer, (byte) type);
            protocol.WriteShort(buffer, min);
            protocol.WriteShort(buffer, max);
        }
    }
}
