#if !UNITY_EDITOR || UNITY_TVOS

using BranoVex.Network.Packets;
using BranoVex.Network.Buffer;
using BranoVex.Network;

using Calleza.Enums;

namespace Calleza.Packets
{
	public class CM_SET_GIFT_NEEDED_ITEM : MSPacket
	{
		public short itemId;

		public CM_SET_GIFT_NEEDED_ITEM()
		{
		}

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			itemId = protocol.ReadShort(buffer);
			base.ReadPacketData(protocol, buffer, pf);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteShort(buffer, itemId);
			base.WritePacketData(protocol, buffer, pf);
		}
	}
}
#endif
