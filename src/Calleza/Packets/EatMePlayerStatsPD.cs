/*
 * Extends PlayerStatsBasePD with ten int statistics, lastGameScore through tierFiveWins.
 * WritePacketData emits all ten as ints in declaration order and then the base class data follows.
 * ReadPacketData consumes them in that same order before the base class reads the rest.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class EatMePlayerStatsPD : PlayerStatsBasePD
    {
		public int lastGameScore;
        public int bestScore;
        public int trophies;
        public int bestTrophies;
		public int topOneCnt;
		public int tierOneWins;
		public int tierTwoWins;
		public int tierThreeWins;
		public int tierFourWins;
		public int tierFiveWins;

        #region Packet
        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
			// Order matters because the ten ints carry no tags, so a value read into the wrong
			// slot is silently misassigned rather than rejected.
			lastGameScore = protocol.ReadInt(buffer);
            bestScore = protocol.ReadInt(buffer);
            trophies = protocol.ReadInt(buffer);
            bestTrophies = protocol.ReadInt(buffer);
            topOneCnt = protocol.ReadInt(buffer);
			tierOneWins = protocol.ReadInt(buffer);
			tierTwoWins = protocol.ReadInt(buffer);
			tierThreeWins = protocol.ReadInt(buffer);
			tierFourWins = protocol.ReadInt(buffer);
			tierFiveWins = protocol.ReadInt(buffer);
            // Runs only after all ten ints are consumed, which matches WritePacketData, where they
            // come before the base data.
            base.ReadPacketData(protocol, buffer, pf);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteInt(buffer, lastGameScore);
            protocol.WriteInt(buffer, bestScore);
            protocol.WriteInt(buffer, trophies);
            protocol.WriteInt(buffer, bestTrophies);
			protocol.WriteInt(buffer, topOneCnt);
			protocol.WriteInt(buffer, tierOneWins);
			protocol.WriteInt(buffer, tierTwoWins);
			protocol.WriteInt(buffer, tierThreeWins);
			protocol.WriteInt(buffer, tierFourWins);
			protocol.WriteInt(buffer, tierFiveWins);
            base.WritePacketData(protocol, buffer, pf);
        }
        #endregion
    }
}
