/*
 * Sends an item id and an amount as two shorts, itemId first, and reads them back in the same
 * order; they form the whole payload, with no base class data.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class SM_ITEM_INFO : Packet
    {
        public short itemId;
        /// <summary>
        /// Because it is held as a short, the amount ranges from -32768 to 32767.
        /// </summary>
        public short amount;

        #region Packet
        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            itemId = protocol.ReadShort(buffer);
            amount = protocol.ReadShort(buffer);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteShort(buffer, itemId);
            protocol.WriteShort(buffer, amount);
        }
        #endregion
    }
}
