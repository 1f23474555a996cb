/*
 * Reuses SM_SELF_NEEDED_ITEM_INFO's item-progress fields and puts a long playerId in front of
 * them, so the wire order is playerId, neededItemId, neededItemCurCount, neededItemReqCount.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class SM_OTHER_NEEDED_ITEM_INFO : SM_SELF_NEEDED_ITEM_INFO
    {
        public long playerId;

        #region Packet
        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            playerId = protocol.ReadLong(buffer);
            // Must run after playerId is read, because the writer emits playerId before the
            // inherited fields.
            base.ReadPacketData(protocol, buffer, pf);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteLong(buffer, playerId);
            base.WritePacketData(protocol, buffer, pf);
        }
        #endregion
    }
}
