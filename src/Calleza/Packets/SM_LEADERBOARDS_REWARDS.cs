/*
 * Describes leaderboard reward brackets and sends a list of them. Each entry holds group, ranking
 * type, tier, a position range, a nested reward packet and a trailing awards byte. Every nested
 * packet, both each reward template and each list entry, is framed by a 16-bit body length. The
 * writer fills that length in after the body is written, and the reader uses it to jump past the
 * body.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class LeaderboardRewardInfo : Packet
	{
        public sbyte groupId;
		public sbyte rankingType;
		public sbyte tier;
		public int posStart;
		public int posEnd;
		public FishBowlTemplate reward;
		public sbyte awards;

		#region Packet
        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
    	{
            groupId = protocol.ReadSByte(buffer);
			rankingType = protocol.ReadSByte(buffer);
			tier = protocol.ReadSByte(buffer);
			posStart = protocol.ReadInt(buffer);
			posEnd = protocol.ReadInt(buffer);
			// Length of the reward body that follows; it places the read position for the awards
			// byte.
			int packetSize = protocol.ReadShort(buffer);
			int beforeFB = buffer.Position;
			reward = (FishBowlTemplate) pf.CreatePacket(buffer, null);
			// Resuming at beforeFB plus packetSize keeps awards aligned with its position on the
			// wire even if the factory consumed a different number of bytes.
			buffer.position(beforeFB + packetSize);
			// awards comes after the nested reward on the wire, so it must be read only after the
			// seek above.
			awards = protocol.ReadSByte(buffer);
		}
		
		protected override void WritePacketData (IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
            protocol.WriteSByte(buffer, groupId);
			protocol.WriteSByte(buffer, rankingType);
			protocol.WriteSByte(buffer, tier);
			protocol.WriteInt(buffer, posStart);
			protocol.WriteInt(buffer, posEnd);
			int lengthPosition = buffer.Position;
			protocol.WriteShort(buffer, 0);
			int bodyStart = buffer.Position;
			reward.SetPacketId(pf.GetPacketId(reward));
			reward.WritePacketBody(protocol, buffer, pf);
			int endPosition = buffer.Position;
			buffer.position(lengthPosition);
			protocol.WriteShort(buffer, endPosition - bodyStart);
			buffer.position(endPosition);
			// Written after the length patch and the seek back to endPosition, so it lands after
			// the reward body and not over the prefix.
			protocol.WriteSByte(buffer, awards);
		}
		#endregion
	}
	
	
	public class SM_LEADERBOARDS_REWARDS : Packet
    {
    	public LeaderboardRewardInfo[] rewards;
    	
    	#region Packet
        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
    	{
    		// The leading 16-bit count sizes the array; a count of zero yields an empty array and
    		// skips the loop.
    		rewards = new LeaderboardRewardInfo[buffer.getShort()];
			for(int i = 0; i < rewards.Length; i++)
			{
				// Each entry has its own length prefix, so a malformed entry cannot shift where
				// the next one starts.
				int packetSize = protocol.ReadShort(buffer);
				int startPos = buffer.Position;
				rewards[i] = (LeaderboardRewardInfo) pf.CreatePacket(buffer, null);
				buffer.position(startPos + packetSize);
			}
    	}
    	
    	protected override void WritePacketData (IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteShort(buffer, rewards.Length);
			for(int i = 0; i < rewards.Length; i++)
			{
				// Per-entry framing mirrors the reader: placeholder short, body, then go back and
				// write the body length, so three entries produce three length-prefixed bodies
				// after the count.
				int lengthPosition = buffer.Position;
				protocol.WriteShort(buffer, 0);
				int bodyStart = buffer.Position;
				rewards[i].SetPacketId(pf.GetPacketId(rewards[i]));
				rewards[i].WritePacketBody(protocol, buffer, pf);
				int endPosition = buffer.Position;
				buffer.position(lengthPosition);
				protocol.WriteShort(buffer, endPosition - bodyStart);
				buffer.position(endPosition);
			}
		}
    	#endregion
    }
}
