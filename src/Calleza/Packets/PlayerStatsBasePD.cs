/*
 * Serializes five player statistics, three ints and then two longs, in one fixed order that both
 * methods share. It extends Packet directly, so nothing beyond these fields is read or written
 * here.
 */
namespace Calleza.Packets
{
    using BranoVex.Network;
    using BranoVex.Network.Buffer;
    using BranoVex.Network.Packets;

    public class PlayerStatsBasePD : Packet
    {
        public int gamesPlayed;
        public int gamesWon;
        public int consecutiveLoginDays;
        public long registrationDate;
        public long highestChipsLevel;

        public PlayerStatsBasePD() { }

        /// <summary>
        /// The read order must match the write order; for example, swapping the first two reads
        /// would put the games-won count into gamesPlayed and the reverse.
        /// </summary>
        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            this.gamesPlayed = protocol.ReadInt(buffer);
            this.gamesWon = protocol.ReadInt(buffer);
            this.consecutiveLoginDays = protocol.ReadInt(buffer);
            // The two long fields follow the three ints, so a change in an int's width or position
            // shifts where registrationDate and highestChipsLevel are read from.
            this.registrationDate = protocol.ReadLong(buffer);
            this.highestChipsLevel = protocol.ReadLong(buffer);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            protocol.WriteInt(buffer, this.gamesPlayed);
            protocol.WriteInt(buffer, this.gamesWon);
            protocol.WriteInt(buffer, this.consecutiveLoginDays);
            protocol.WriteLong(buffer, this.registrationDate);
            protocol.WriteLong(buffer, this.highestChipsLevel);
        }
    }
}
