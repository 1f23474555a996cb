/*
 * Carries a short eater id and an int frame number. Unlike the other eater packets here, the id
 * comes before the frame number in the buffer.
 */
using BranoVex.Network.Buffer;

namespace Calleza.Packets
{
	public class SM_EATER_LEFT : BranoVex.Network.Packets.Packet
	{
		public short EaterId;
		public int FrameNumber;

		public SM_EATER_LEFT()
		{
		}

		protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf)
		{
            EaterId = protocol.ReadShort(buffer);
            FrameNumber = protocol.ReadInt(buffer);
		}

		/// <summary>
		/// Keep this order in step with ReadPacketData, or the two values are read back in the
		/// wrong places.
		/// </summary>
		protected override void WritePacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf)
		{
            protocol.WriteShort(buffer, EaterId);
            protocol.WriteInt(buffer, FrameNumber);
		}
	}
}
