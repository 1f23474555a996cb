/*
 * Describes one task: an int id, a signed-byte fishId, two enum fields sent as single bytes, one
 * length-framed FishBowlTemplate reward, then progress and maxProgress ints.
 */
using Calleza.Enums;
using BranoVex.Network;
using BranoVex;
using BranoVex.Network.Packets;
using BranoVex.Network.Buffer;
namespace Calleza.Packets
{
	public class SM_DAILY_TASK_INFO : Packet
	{
		public int taskId;
		public sbyte fishId;
		public DailyTaskPeriod period;
		public DailyTaskType type;
		public FishBowlTemplate reward;
		public int progress;
		public int maxProgress;
		public SM_DAILY_TASK_INFO () : base()
		{
		}
		protected override void ReadPacketData (IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			this.taskId = protocol.ReadInt (buffer);
			this.fishId = protocol.ReadSByte (buffer);
			// These ReadEnum calls must stay in step with the single-byte casts in
			// WritePacketData.
			this.period = (DailyTaskPeriod)protocol.ReadEnum (buffer, typeof(DailyTaskPeriod));
			this.type = (DailyTaskType)protocol.ReadEnum (buffer, typeof(DailyTaskType));
			// There is no count here; exactly one reward is framed by a short length, and the seek
			// after parsing makes progress read from the byte right after that span.
			int length = protocol.ReadShort (buffer);
			int position = buffer.Position;
			this.reward = (FishBowlTemplate)pf.CreatePacket (buffer, null);
			buffer.position (position + length);
			this.progress = protocol.ReadInt (buffer);
			this.maxProgress = protocol.ReadInt (buffer);
		}
		protected override void WritePacketData (IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteInt (buffer, this.taskId);
			protocol.WriteSByte (buffer, this.fishId);
			protocol.WriteByte (buffer, (byte)this.period);
			protocol.WriteByte (buffer, (byte)this.type);
			// reward must be non-null; the 0 placeholder becomes endPosition - bodyStart once the
			// body is written, and the position returns to the end so progress follows it.
			int lengthPosition = buffer.Position;
			protocol.WriteShort (buffer, 0);
			int bodyStart = buffer.Position;
			this.reward.SetPacketId (pf.GetPacketId (this.reward));
			this.reward.WritePacketBody (protocol, buffer, pf);
			int endPosition = buffer.Position;
			buffer.position (lengthPosition);
			protocol.WriteShort (buffer, endPosition - bodyStart);
			buffer.position (endPosition);
			protocol.WriteInt (buffer, this.progress);
			protocol.WriteInt (buffer, this.maxProgress);
		}
	}
}
