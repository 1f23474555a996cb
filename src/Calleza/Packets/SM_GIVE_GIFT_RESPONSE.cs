/*
 * Serializes a long playerId, a short itemId and a GiftGiveResult, in that order, with no call to
 * the Packet base on either side.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class SM_GIVE_GIFT_RESPONSE : Packet
    {
        public long playerId;
        public short itemId;
		public Calleza.Enums.GiftGiveResult result;

        #region Packet
        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            playerId = protocol.ReadLong(buffer);
            itemId = protocol.ReadShort(buffer);
            result = (Calleza.Enums.GiftGiveResult) protocol.ReadEnum(buffer, typeof(Calleza.Enums.GiftGiveResult));
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteLong(buffer, playerId);
            protocol.WriteShort(buffer, itemId);
            // Casting the enum sends the result as a single byte, which ReadEnum on the reading
            // side must turn back into a GiftGiveResult.
            protocol.WriteByte(buffer, (byte) result);
        }
        #endregion
    }
}
