/*
 * Two packet types carry in-app purchase configuration: each product record is serialized field by
 * field, and the outer packet carries a count followed by the records. Each record is
 * length-prefixed, and its bytes come from the packet factory's own packet body format. Reading
 * trusts each prefix to find where the next record starts. Writing reserves the prefix, writes the
 * record body, then goes back and fills in the measured size.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using Calleza.Enums;
using BranoVex.InAppPurchase;

namespace Calleza.Packets
{
	/// <summary>
	/// One product's purchase settings, such as identity, display hints, price and market, used as
	/// a nested record in the configuration list.
	/// </summary>
	public class PurchaseConfigPacketData : Packet
	{
		#region fields

		public string productId;
		public int count;
		public ProductType productType;
		public short productExtraVal;
		public short productExtraVal2;
		
		public string name;
		public bool addsVipBadge;
		public sbyte imageId;
		public bool bestSeller;
		public sbyte displayOrder;
		public float countMod;
		public string priceToDisplay;
		public float priceValue;
		public string currency;
		public MarketType marketType;

		#endregion

		#region constructor

		public PurchaseConfigPacketData()
		{
		}

		#endregion

		#region methods to and from data
		
		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			// Fields are read in exactly the order WritePacketData writes them, so any added field
			// must go in at the same place in both methods.
			productId = protocol.ReadString(buffer);
			count = protocol.ReadInt(buffer);
			productType = (ProductType)protocol.ReadEnum(buffer, typeof(ProductType));
			productExtraVal = protocol.ReadShort(buffer);
			productExtraVal2 = protocol.ReadShort(buffer);
			
			name = protocol.ReadString(buffer);
			addsVipBadge = protocol.ReadBool(buffer);
			imageId = protocol.ReadSByte(buffer);
			bestSeller = protocol.ReadBool(buffer);
			displayOrder = protocol.ReadSByte(buffer);
			countMod = protocol.ReadFloat(buffer);
			
			priceToDisplay = protocol.ReadString(buffer);
			priceValue = protocol.ReadFloat(buffer);
			currency = protocol.ReadString(buffer);
			marketType = (MarketType)protocol.ReadEnum(buffer, typeof(MarketType));
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteString(buffer, productId);
			protocol.WriteInt(buffer, count);
			protocol.WriteByte(buffer, (byte)productType);
			protocol.WriteShort(buffer, productExtraVal);
			protocol.WriteShort(buffer, productExtraVal2);
			
			protocol.WriteString(buffer, name);
			protocol.WriteBool(buffer, addsVipBadge);
			protocol.WriteSByte(buffer, imageId);
			protocol.WriteBool(buffer, bestSeller);
			protocol.WriteSByte(buffer, displayOrder);
			protocol.WriteFloat(buffer, countMod);
			
			protocol.WriteString(buffer, priceToDisplay);
			protocol.WriteFloat(buffer, priceValue);
			protocol.WriteString(buffer, currency);
			protocol.WriteByte(buffer, (byte) marketType);
		}

		#endregion
	}

	public class SM_PURCHASES_CONFIGURATION : Packet
	{

		#region fields

		public PurchaseConfigPacketData[] purchaseConfiguration;

		#endregion

		#region constructor

		public SM_PURCHASES_CONFIGURATION()
		{
		}

		#endregion

		#region methods to and from data

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			// The count is a short, so the list can hold at most 32767 records, and a count of
			// zero gives an empty array.
			short length = buffer.getShort();
			purchaseConfiguration = new PurchaseConfigPacketData[length];
			for (int i = 0; i < purchaseConfiguration.Length; i++)
			{
				int size = protocol.ReadShort(buffer);
				int end = (buffer.Position + size);
				purchaseConfiguration[i] = (PurchaseConfigPacketData)pf.CreatePacket(buffer, null);
				// The reader jumps to the end given by the prefix, not to where CreatePacket
				// stopped, so a record that reads fewer bytes than were sent cannot throw the next
				// record out of step.
				buffer.position(end);
			}
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			// The array and every entry in it must be non-null, or writing throws.
			protocol.WriteShort(buffer, purchaseConfiguration.Length);
			for (int i = 0; i < purchaseConfiguration.Length; i++)
			{
				int lengthPosition = buffer.Position;
				// A zero placeholder reserves two bytes for the size, because the body length is
				// only known after the body is written.
				protocol.WriteShort(buffer, 0);
				int bodyStart = buffer.Position;
				purchaseConfiguration[i].SetPacketId(pf.GetPacketId(purchaseConfiguration[i]));
				purchaseConfiguration[i].WritePacketBody(protocol, buffer, pf);
				int endPosition = buffer.Position;
				buffer.position(lengthPosition);
				// This patches in the body size. For example, if the placeholder sits at 8, the
				// body starts at 10 and ends at 50, then 40 is written at 8 and the position goes
				// back to 50.
				protocol.WriteShort(buffer, endPosition - bodyStart);
				buffer.position(endPosition);
			}
		}

		#endregion
	}
}
