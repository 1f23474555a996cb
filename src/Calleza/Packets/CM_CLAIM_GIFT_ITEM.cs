#if !UNITY_EDITOR || UNITY_TVOS

using BranoVex.Network.Packets;
using BranoVex.Network.Buffer;
using BranoVex.Network;

using Calleza.Enums;

namespace Calleza.Packets
{
	public class CM_CLAIM_GIFT_ITEM : MSPacket
	{
		public CM_CLAIM_GIFT_ITEM()
		{
		}

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			base.ReadPacketData(protocol, buffer, pf);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			base.WritePacketData(protocol, buffer, pf);
		}
	}
}
#endif
