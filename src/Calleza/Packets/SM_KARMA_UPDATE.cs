/*
 * Pairs a long playerId with an int karma, writing playerId first and karma second, and reads them
 * back in that order with no base class data.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class SM_KARMA_UPDATE : Packet
    {
        public long playerId;
        /// <summary>
        /// Has the same int width as the karma field carried in EMPublicPlayerInfoPD.
        /// </summary>
        public int karma;

        #region Packet
        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            playerId = protocol.ReadLong(buffer);
            karma = protocol.ReadInt(buffer);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteLong(buffer, playerId);
            protocol.WriteInt(buffer, karma);
        }
        #endregion
    }
}
