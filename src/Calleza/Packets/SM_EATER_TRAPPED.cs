/*
 * Carries an int frame number followed by two short ids, an eater id and a seaweed id. The read
 * and write overrides handle them in the same order.
 */
using BranoVex.Network.Buffer;

namespace Calleza.Packets
{
	public class SM_EATER_TRAPPED : BranoVex.Network.Packets.Packet
	{
		public int FrameNumber;
		public short EaterId;
		public short SeaWeedId;
		public SM_EATER_TRAPPED()
		{
		}

		/// <summary>
		/// Both ids are shorts read one after the other, so swapping their order on only one side
		/// would exchange them without any error.
		/// </summary>
		protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf)
		{
			FrameNumber = protocol.ReadInt(buffer);
			EaterId = protocol.ReadShort(buffer);
			SeaWeedId = protocol.ReadShort(buffer);
		}

		protected override void WritePacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf)
		{
			protocol.WriteInt(buffer, FrameNumber);
			protocol.WriteShort(buffer, EaterId);
			protocol.WriteShort(buffer, SeaWeedId);
		}
	}
}
