/*
 * Sends the player's account summary: a nested stats packet first, then flags, ids, currency
 * amounts, name, referral and fishbowl counters, and an awards byte. The stats packet is framed by
 * a 16-bit body length so the fixed fields after it start at a known place. Both methods must list
 * the fields in the same order, because the reader relies on position alone.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;


namespace Calleza.Packets
{
    public class SM_PLAYER_INFO : Packet
    {
        public EatMePlayerStatsPD playerStats;
        public bool displayAds;
        public long playerId;
        public long chips;
        public bool receivedFbConnectBonus;
        public int premiumCurrency;
        public string playerName;
		public int referralRewardCnt;
		public bool testPlayer;
		public bool receivedReferralReward;
		public int totalOpenedFishbowls;
		public sbyte awards;		
		
        #region Packet
        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
			// The stats length comes first because the stats packet leads this message; every
			// later field depends on the seek that follows.
			int size = protocol.ReadShort(buffer);
			int beforeStats = buffer.Position;
			playerStats = (EatMePlayerStatsPD) pf.CreatePacket(buffer, null);
			// Skipping to beforeStats plus size puts the reader on displayAds; for example, a body
			// starting at 2 with size 30 resumes at 32.
			buffer.position(beforeStats + size);
		    // From here on each field is a fixed or length-encoded primitive read in sequence, so
		    // adding a field means inserting it at the same spot in WritePacketData.
		    displayAds = protocol.ReadBool(buffer);
            playerId = protocol.ReadLong(buffer);
            chips = protocol.ReadLong(buffer);
            receivedFbConnectBonus = protocol.ReadBool(buffer);
            premiumCurrency = protocol.ReadInt(buffer);
            playerName = protocol.ReadString(buffer);
			referralRewardCnt = protocol.ReadInt(buffer);
			testPlayer = protocol.ReadBool(buffer);
			receivedReferralReward = protocol.ReadBool(buffer);
			totalOpenedFishbowls = protocol.ReadInt(buffer);
			awards = protocol.ReadSByte(buffer);
		}

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
			// The length slot sits at the very start of this packet's data, before the stats body.
			int lengthPosition = buffer.Position;
			protocol.WriteShort(buffer, 0);
			int bodyStart = buffer.Position;
			playerStats.SetPacketId(pf.GetPacketId(playerStats));
			playerStats.WritePacketBody(protocol, buffer, pf);
			int endPosition = buffer.Position;
			buffer.position(lengthPosition);
			protocol.WriteShort(buffer, endPosition - bodyStart);
			// Returns to the end of the stats body after patching its length, so the following
			// fields are appended rather than written over the stats.
			buffer.position(endPosition);
            protocol.WriteBool(buffer, displayAds);
            protocol.WriteLong(buffer, playerId);
            protocol.WriteLong(buffer, chips);
            protocol.WriteBool(buffer, receivedFbConnectBonus);
            protocol.WriteInt(buffer, premiumCurrency);
            protocol.WriteString(buffer, playerName);
			protocol.WriteInt(buffer, referralRewardCnt);
			protocol.WriteBool(buffer, testPlayer);
			protocol.WriteBool(buffer, receivedReferralReward);
			protocol.WriteInt(buffer, totalOpenedFishbowls);
			// awards is the final field, matching the last read in ReadPacketData.
			protocol.WriteSByte(buffer, awards);
        }
        #endregion
    }
}
