/*
 * Holds two signed-byte values, a list of length-framed FishBowlTemplate packets and two strings,
 * written and read in that order.
 */
using BranoVex.Network;
using BranoVex;
using BranoVex.Network.Packets;
using BranoVex.Network.Buffer;
namespace Calleza.Packets
{
	public class SM_DAILY_REWARD_INFO : Packet
	{
		public sbyte loginDays;
		public sbyte mayClaimDay;
		public FishBowlTemplate[] rewards;
		public string startDate;
		public string endDate;
		public SM_DAILY_REWARD_INFO () : base()
		{
		}
		protected override void ReadPacketData (IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			this.loginDays = protocol.ReadSByte (buffer);
			this.mayClaimDay = protocol.ReadSByte (buffer);
			// Each reward is preceded by its short body length; after parsing, the position is
			// forced to the end of that span so the startDate read below begins at the right byte.
			this.rewards = new FishBowlTemplate[buffer.getShort ()];
			for (int i = 0; i < this.rewards.Length; i++) {
				int length = protocol.ReadShort (buffer);
				int position = buffer.Position;
				this.rewards [i] = (FishBowlTemplate)pf.CreatePacket (buffer, null);
				buffer.position (position + length);
			}
			// Both are plain strings; nothing here parses or checks their format.
			this.startDate = protocol.ReadString (buffer);
			this.endDate = protocol.ReadString (buffer);
		}
		protected override void WritePacketData (IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteSByte (buffer, this.loginDays);
			protocol.WriteSByte (buffer, this.mayClaimDay);
			protocol.WriteShort (buffer, this.rewards.Length);
			// Each reward must be non-null; its length prefix is written as 0 first and patched
			// after the body, e.g. a 9-byte body patches 9.
			for (int i = 0; i < this.rewards.Length; i++) {
				int lengthPosition = buffer.Position;
				protocol.WriteShort (buffer, 0);
				int bodyStart = buffer.Position;
				this.rewards [i].SetPacketId (pf.GetPacketId (this.rewards [i]));
				this.rewards [i].WritePacketBody (protocol, buffer, pf);
				int endPosition = buffer.Position;
				buffer.position (lengthPosition);
				protocol.WriteShort (buffer, endPosition - bodyStart);
				buffer.position (endPosition);
			}
			protocol.WriteString (buffer, this.startDate);
			protocol.WriteString (buffer, this.endDate);
		}
	}
}
