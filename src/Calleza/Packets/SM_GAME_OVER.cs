/*
 * Carries nine int fields summarising the end of a game, including score, timing, leaderboard and
 * coin figures. Reading and writing go through the fields in one fixed order. Every field has the
 * same type, so if the two lists fall out of step nothing fails, but values land in the wrong
 * fields.
 */
using BranoVex.Network.Buffer;

namespace Calleza.Packets
{
	public class SM_GAME_OVER : BranoVex.Network.Packets.Packet
	{
		public int score;
		public int gameLengthInSec;
		public int highestLeaderBoardPosition;
		public int eatenFishCnt;
		public int bestScoreEver;
		public int gamesPlayed;
		/// <summary>
		/// This is the seventh value in the buffer, after the six statistics fields, not at the
		/// start as in most of the eater packets.
		/// </summary>
		public int FrameNumber;
		public int coinsCollected;
		/// <summary>
		/// This is the last value in the sequence, so fields appended after it leave every existing
		/// position unchanged.
		/// </summary>
		public int resumeCostCoins;
		
		public SM_GAME_OVER()
		{
		}

		/// <summary>
		/// Reads each value with ReadInt in declaration order, which must stay identical to the
		/// order in WritePacketData.
		/// </summary>
		protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf)
		{
            score = protocol.ReadInt(buffer);
            gameLengthInSec = protocol.ReadInt(buffer);
            highestLeaderBoardPosition = protocol.ReadInt(buffer);
            eatenFishCnt = protocol.ReadInt(buffer);
            bestScoreEver = protocol.ReadInt(buffer);
            gamesPlayed = protocol.ReadInt(buffer);
            FrameNumber = protocol.ReadInt(buffer);
            coinsCollected = protocol.ReadInt(buffer);
            resumeCostCoins = protocol.ReadInt(buffer);
		}

		protected override void WritePacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf)
		{
            protocol.WriteInt(buffer, score);
            protocol.WriteInt(buffer, gameLengthInSec);
            protocol.WriteInt(buffer, highestLeaderBoardPosition);
            protocol.WriteInt(buffer, eatenFishCnt);
            protocol.WriteInt(buffer, bestScoreEver);
            protocol.WriteInt(buffer, gamesPlayed);
            protocol.WriteInt(buffer, FrameNumber);
            protocol.WriteInt(buffer, coinsCollected);
            protocol.WriteInt(buffer, resumeCostCoins);
		}
	}
}
