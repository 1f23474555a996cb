/*
 * Request naming one task and its period. Both values go on the wire ahead of the MSPacket base
 * data, and read and write keep that same order.
 */
using Calleza.Enums;
using BranoVex.Network;
using BranoVex;
using BranoVex.Network.Packets;
using BranoVex.Network.Buffer;
namespace Calleza.Packets
{
	public class CM_CLAIM_DAILY_TASK_REWARD : MSPacket
	{
		public int taskId;
		public DailyTaskPeriod period;
		public CM_CLAIM_DAILY_TASK_REWARD () : base()
		{
		}
		protected override void ReadPacketData (IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			this.taskId = protocol.ReadInt (buffer);
			this.period = (DailyTaskPeriod)protocol.ReadEnum (buffer, typeof(DailyTaskPeriod));
			base.ReadPacketData (protocol, buffer, pf);
		}
		protected override void WritePacketData (IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteInt (buffer, this.taskId);
			// The period is written as one byte, so its enum values must fit in 0–255 for ReadEnum
			// to get them back.
			protocol.WriteByte (buffer, (byte)this.period);
			base.WritePacketData (protocol, buffer, pf);
		}
	}
}
