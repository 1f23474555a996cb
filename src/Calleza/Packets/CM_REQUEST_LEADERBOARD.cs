/*
 * Sends a leaderboard query made of two signed bytes, an int period and an enum sent as a byte, in
 * one fixed order on both paths, followed by the MSPacket base step.
 */
namespace Calleza.Packets
{
    using Calleza.Enums;
    using BranoVex.Network;
    using BranoVex.Network.Buffer;
    using BranoVex.Network.Packets;

    public class CM_REQUEST_LEADERBOARD : MSPacket
    {
        /// <summary>
        /// groupId and rankingId are sbyte, so each holds only -128..127; larger ids need a wider
        /// type in both methods.
        /// </summary>
        public sbyte groupId;
        public sbyte rankingId;
        public int periodId;
        public LeaderboardType type;

        public CM_REQUEST_LEADERBOARD() { }

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            this.groupId = protocol.ReadSByte(buffer);
            this.rankingId = protocol.ReadSByte(buffer);
            this.periodId = protocol.ReadInt(buffer);
            this.type = (LeaderboardType) protocol.ReadEnum(buffer, typeof (LeaderboardType));

            base.ReadPacketData(protocol, buffer, pf);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            protocol.WriteSByte(buffer, this.groupId);
            protocol.WriteSByte(buffer, this.rankingId);
            protocol.WriteInt(buffer, this.periodId);
            // The type enum is cast to byte on write and restored on read through ReadEnum with
            // typeof(LeaderboardType), so its values must fit in 0..255.
            protocol.WriteByte(buffer, (byte) this.type);

            base.WritePacketData(protocol, buffer, pf);
        }
    }
}
