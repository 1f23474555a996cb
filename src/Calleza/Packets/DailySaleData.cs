using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
	public class DailySaleData : Packet
	{
		public string productId;
		public bool alreadyBought;

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			productId = protocol.ReadString(buffer);
			alreadyBought = protocol.ReadBool(buffer);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteString(buffer, productId);
			protocol.WriteBool(buffer, alreadyBought);
		}
	}
}
