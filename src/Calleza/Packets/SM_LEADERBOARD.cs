/*
 * Carries one leaderboard view: group, ranking and period identifiers, its type, refresh and reset
 * times, the top entries and the current player's standing. Fields are written and read in the
 * same fixed order. The top entries sit between the timestamps and the player's own position, so
 * each entry's length prefix is what lets the reader reach currentPlayerPosition at the right
 * offset.
 */
namespace Calleza.Packets
{
    using Calleza.Enums;
    using BranoVex.Network;
    using BranoVex.Network.Buffer;
    using BranoVex.Network.Packets;

    public class SM_LEADERBOARD : Packet
    {
        public sbyte groupId;
        public sbyte rankingId;
        public int periodId;
        public LeaderboardType type;
        public long refreshTime;
        public long resetTime;
        public LeaderboardEntry[] topPlayers;
        public int currentPlayerPosition;
        public long currentPlayerPoints;

        public SM_LEADERBOARD() { }

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            this.groupId = protocol.ReadSByte(buffer);
            this.rankingId = protocol.ReadSByte(buffer);
            this.periodId = protocol.ReadInt(buffer);
            this.type = (LeaderboardType) protocol.ReadEnum(buffer, typeof (LeaderboardType));
            this.refreshTime = protocol.ReadLong(buffer);
            this.resetTime = protocol.ReadLong(buffer);
            this.topPlayers = new LeaderboardEntry[buffer.getShort()];
            for (int i = 0; i < this.topPlayers.Length; i++)
            {
                int packetLength = protocol.ReadShort(buffer);
                int pos = buffer.Position;
                this.topPlayers[i] = (LeaderboardEntry) pf.CreatePacket(buffer, null);
                // Skipping to pos plus the stored length makes the two trailing fields read from
                // the right offset whatever the entry parser consumed.
                buffer.position(pos + packetLength);
            }

            this.currentPlayerPosition = protocol.ReadInt(buffer);
            this.currentPlayerPoints = protocol.ReadLong(buffer);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            protocol.WriteSByte(buffer, this.groupId);
            protocol.WriteSByte(buffer, this.rankingId);
            protocol.WriteInt(buffer, this.periodId);
            protocol.WriteByte(buffer, (byte) this.type);
            protocol.WriteLong(buffer, this.refreshTime);
            protocol.WriteLong(buffer, this.resetTime);

            // The count precedes the entries; an empty array writes just this zero and goes
            // straight to the player's fields.
            protocol.WriteShort(buffer, this.topPlayers.Length);
            for (int i = 0; i < this.topPlayers.Length; i++)
            {
                int lengthPosition = buffer.Position;
                protocol.WriteShort(buffer, 0);
                int bodyStart = buffer.Position;
                this.topPlayers[i].SetPacketId(pf.GetPacketId(this.topPlayers[i]));
                this.topPlayers[i].WritePacketBody(protocol, buffer, pf);
                int endPosition = buffer.Position;
                buffer.position(lengthPosition);
                // The stored length counts only body bytes, matching the reader, which measures
                // from just after the length field.
                protocol.WriteShort(buffer, endPosition - bodyStart);
                buffer.position(endPosition);
            }

            // Position and points follow the list, so they are written only after every entry's
            // length has been patched and the cursor restored.
            protocol.WriteInt(buffer, this.currentPlayerPosition);
            protocol.WriteLong(buffer, this.currentPlayerPoints);
        }
    }
}
