/*
 * Server reply to a purchase. It carries the product id, a transaction id and a PurchaseResult.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using Calleza.Enums;

namespace Calleza.Packets
{
	public class SM_PURCHASE_RESULT : Packet
	{
		#region fields

		public string productId;
		public string transactionId;
		public PurchaseResult result;

		#endregion

		#region constructor

		public SM_PURCHASE_RESULT()
		{
		}

		#endregion

		#region methods to and from data

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			productId = protocol.ReadString(buffer);
			transactionId = protocol.ReadString(buffer);
			result = (PurchaseResult)protocol.ReadEnum(buffer, typeof(PurchaseResult));
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteString(buffer, productId);
			protocol.WriteString(buffer, transactionId);
			// The result is written as one byte after the two strings. ReadPacketData reads it
			// back through ReadEnum at the same position.
			protocol.WriteByte(buffer, (byte)result);
		}

		#endregion
	}
}
