#if !UNITY_EDITOR || UNITY_TVOS

using BranoVex.Network.Packets;
using BranoVex.Network.Buffer;
using BranoVex.Network;

using Calleza.Enums;

namespace Calleza.Packets
{
	public class CM_GIVE_GIFT : MSPacket
	{
		public long playerId;
		public short itemId;

		public CM_GIVE_GIFT()
		{
		}

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			playerId = protocol.ReadLong(buffer);
			itemId = protocol.ReadShort(buffer);
			base.ReadPacketData(protocol, buffer, pf);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteLong(buffer, playerId);
			protocol.WriteShort(buffer, itemId);
			base.WritePacketData(protocol, buffer, pf);
		}
	}
}
#endif
