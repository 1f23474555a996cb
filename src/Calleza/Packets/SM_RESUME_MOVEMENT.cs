/*
 * Carries an int frame number, then a short eater id. These are the same two values as the
 * eater-left packet, but in the opposite order.
 */
using BranoVex.Network.Buffer;

namespace Calleza.Packets
{
	public class SM_RESUME_MOVEMENT : BranoVex.Network.Packets.Packet
	{
		public int FrameNumber;
		public short EaterId;


		public SM_RESUME_MOVEMENT()
		{
		}

		/// <summary>
		/// The frame number is read first, matching WritePacketData.
		/// </summary>
		protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf)
		{
			FrameNumber = protocol.ReadInt(buffer);
            EaterId = protocol.ReadShort(buffer);
		}

		protected override void WritePacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf)
		{
			protocol.WriteInt(buffer, FrameNumber);
            protocol.WriteShort(buffer, EaterId);
		}
	}
}
