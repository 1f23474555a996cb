/*
 * A packet carries one sale record wrapped in a short size prefix. Writing reserves the prefix and
 * back-fills it. Reading uses the prefix to skip to the record's end.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using Calleza.Enums;

namespace Calleza.Packets
{
	public class SM_UNLOCKED_SALE : Packet
	{
		#region fields

		public SalePacketData sale;

		#endregion

		#region constructor

		public SM_UNLOCKED_SALE()
		{
		}

		#endregion

		#region methods to and from data

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			int size = protocol.ReadShort(buffer);
			int end = (buffer.Position + size);
			sale = (SalePacketData)pf.CreatePacket(buffer, null);
			buffer.position(end);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			// The size is written last: a zero goes in first, and after the body is written the
			// position returns here to store end minus start.
			int sizePos = buffer.Position;
			protocol.WriteShort(buffer, 0);
			int start = buffer.Position;
			sale.SetPacketId(pf.GetPacketId(sale));
			sale.WritePacketBody(protocol, buffer, pf);
			int end = buffer.Position;
			buffer.position(sizePos);
			protocol.WriteShort(buffer, end - start);
			buffer.position(end);
		}

		#endregion
	}
}
