/*
 * Describes progress on a needed item as a short item id plus current and required counts, each an
 * sbyte, written and read in that order. SM_OTHER_NEEDED_ITEM_INFO inherits this layout and calls
 * these overrides after its own playerId.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class SM_SELF_NEEDED_ITEM_INFO : Packet
    {
        public short neededItemId;
        /// <summary>
        /// As sbytes, both counts are capped at 127; EMPublicPlayerInfoPD carries the same trio
        /// inline, with neededItemCount in place of neededItemReqCount.
        /// </summary>
        public sbyte neededItemCurCount;
        public sbyte neededItemReqCount;

        #region Packet
        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            neededItemId = protocol.ReadShort(buffer);
            neededItemCurCount = protocol.ReadSByte(buffer);
            neededItemReqCount = protocol.ReadSByte(buffer);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteShort(buffer, neededItemId);
            protocol.WriteSByte(buffer, neededItemCurCount);
            protocol.WriteSByte(buffer, neededItemReqCount);
        }
        #endregion
    }
}
