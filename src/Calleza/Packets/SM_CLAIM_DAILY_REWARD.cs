/*
 * Server reply to a daily reward claim carrying only a result code, written as one byte and read
 * back through ReadEnum as DailyRewardClaimResult.
 */
using Calleza.Enums;
using BranoVex.Network;
using BranoVex;
using BranoVex.Network.Packets;
using BranoVex.Network.Buffer;
namespace Calleza.Packets
{
	public class SM_CLAIM_DAILY_REWARD : Packet
	{
		public DailyRewardClaimResult result;
		public SM_CLAIM_DAILY_REWARD () : base()
		{
		}
		protected override void ReadPacketData (IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			this.result = (DailyRewardClaimResult)protocol.ReadEnum (buffer, typeof(DailyRewardClaimResult));
		}
		protected override void WritePacketData (IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			// The cast keeps only one byte, so the enum values must stay within 0–255 to read back
			// unchanged.
			protocol.WriteByte (buffer, (byte)this.result);
		}
	}
}
