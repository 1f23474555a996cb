/*
 * Server packets that describe sales. SalePacketData holds one sale's product, multipliers,
 * remaining seconds and ids. SM_REMOVE_SALE names a sale by its id, and SM_SALES_CONFIGURATION
 * carries a list of sales. Each sale in the list is framed by a short length prefix, so the reader
 * can skip to the next entry however many bytes the packet factory consumed.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using Calleza.Enums;

namespace Calleza.Packets
{
	/// <summary>
	/// Is a Packet in its own right, which lets SM_SALES_CONFIGURATION create each entry through
	/// the packet factory. AppProduct.SetSaleData reads costMod, bonusMod, timeToEndInSeconds and
	/// saleId from it.
	/// </summary>
	public class SalePacketData : Packet
	{
		#region fields

		public string productId;
		public float bonusMod;
		public long timeToEndInSeconds;
		public bool showPopup;
		public SaleType saleType;
		public long saleId;
		public long uniqueProductId;
		public float costMod;

		#endregion

		#region constructor

		public SalePacketData()
		{
		}

		#endregion

		#region methods to and from data

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			productId = protocol.ReadString(buffer);
			bonusMod = protocol.ReadFloat(buffer);
			timeToEndInSeconds = protocol.ReadLong(buffer);
			showPopup = protocol.ReadBool(buffer);
			saleType = (SaleType)protocol.ReadEnum(buffer, typeof(SaleType));
			saleId = protocol.ReadLong(buffer);
			uniqueProductId = protocol.ReadLong(buffer);
			costMod = protocol.ReadFloat(buffer);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteString(buffer, productId);
			protocol.WriteFloat(buffer, bonusMod);
			protocol.WriteLong(buffer, timeToEndInSeconds);
			protocol.WriteBool(buffer, showPopup);
			// saleType is stored as one byte.
			protocol.WriteByte(buffer, (byte)saleType);
			protocol.WriteLong(buffer, saleId);
			protocol.WriteLong(buffer, uniqueProductId);
			protocol.WriteFloat(buffer, costMod);
		}

		#endregion
	}

	public class SM_REMOVE_SALE : Packet
	{
		#region fields

		public long saleId;

		#endregion

		#region constructor

		public SM_REMOVE_SALE()
		{
		}

		#endregion

		#region methods to and from data

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			saleId = protocol.ReadLong(buffer);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteLong(buffer, saleId);
		}

		#endregion
	}

	public class SM_SALES_CONFIGURATION : Packet
	{

		#region fields

		public SalePacketData[] sales;

		#endregion

		#region constructor

		public SM_SALES_CONFIGURATION()
		{
		}

		#endregion

		#region methods to and from data

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			// A count of 0 produces an empty array.
			short length = buffer.getShort();
			sales = new SalePacketData[length];
			for (int i = 0; i < sales.Length; i++)
			{
				int size = protocol.ReadShort(buffer);
				// end marks where this entry's frame stops. Moving the buffer there after parsing
				// keeps the next size prefix in the right place.
				int end = (buffer.Position + size);
				sales[i] = (SalePacketData)pf.CreatePacket(buffer, null);
				buffer.position(end);
			}
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteShort(buffer, sales.Length);
			for (int i = 0; i < sales.Length; i++)
			{
				int lengthPosition = buffer.Position;
				// Writes a zero placeholder for the length, which is replaced once the body size
				// is known.
				protocol.WriteShort(buffer, 0);
				int bodyStart = buffer.Position;
				// Sets the sale's packet id to the one the factory holds for its type before
				// writing the body.
				sales[i].SetPacketId(pf.GetPacketId(sales[i]));
				sales[i].WritePacketBody(protocol, buffer, pf);
				int endPosition = buffer.Position;
				buffer.position(lengthPosition);
				// Writes the real length into the placeholder. For example, a body running from
				// position 10 to 50 stores 40. The buffer then returns to the end to write the
				// next sale.
				protocol.WriteShort(buffer, endPosition - bodyStart);
				buffer.position(endPosition);
			}
		}

		#endregion
	}
}
