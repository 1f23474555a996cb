/*
 * Client packet that ServiceIAP sends to buy a product through the server. It holds only the
 * product id.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using Calleza.Enums;

namespace Calleza.Packets
{
	public class CM_PREMIUM_PURCHASE : MSPacket
	{
		#region fields

		public string productId;

		#endregion

		#region constructor

		public CM_PREMIUM_PURCHASE()
		{
		}

		#endregion

		#region methods to and from data

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			productId = protocol.ReadString(buffer);
			base.ReadPacketData(protocol, buffer, pf);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			// The id is written before the base data, and ReadPacketData reads it in the same
			// order, so the two methods must change together.
			protocol.WriteString(buffer, productId);
			base.WritePacketData(protocol, buffer, pf);
		}

		#endregion
	}
}
