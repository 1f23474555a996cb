/*
 * Server reply to a referral reward claim. It gives a result value plus the chip and premium
 * amounts granted. Unlike the client packets, it derives from Packet and does not call the base
 * reader or writer.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using Calleza.Enums;

namespace Calleza.Packets
{
	public class SM_CLAIM_REFERRAL_REWARD_RESPONSE : Packet
	{
		#region fields

		public ClaimReferralRewardResult result; 
		public int chipsReward;
		public int premiumReward;

		#endregion

		#region constructor

		public SM_CLAIM_REFERRAL_REWARD_RESPONSE()
		{
		}

		#endregion

		#region methods to and from data

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			result = (ClaimReferralRewardResult) protocol.ReadEnum(buffer, typeof(ClaimReferralRewardResult));
			chipsReward = protocol.ReadInt(buffer);
			premiumReward = protocol.ReadInt(buffer);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			// The result is written as a single byte, so its numeric values must fit in 0 to 255.
			protocol.WriteByte(buffer, (byte) result);
			protocol.WriteInt(buffer, chipsReward);
			protocol.WriteInt(buffer, premiumReward);
		}

		#endregion
	}
}
