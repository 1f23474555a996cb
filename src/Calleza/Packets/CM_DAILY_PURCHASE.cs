using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
	public class CM_DAILY_PURCHASE : MSPacket
	{
		public string productId;

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			productId = protocol.ReadString(buffer);
			base.ReadPacketData(protocol, buffer, pf);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteString(buffer, productId);
			base.WritePacketData(protocol, buffer, pf);
		}
	}
}
