#if !UNITY_EDITOR || UNITY_TVOS

namespace Calleza.Packets
{
	public class CM_CLAIM_FISH : CM_UNLOCK_FISH
	{
		public CM_CLAIM_FISH()
		{
		}

		protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf)
		{
			base.ReadPacketData(protocol, buffer, pf);
		}

		protected override void WritePacketData(BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf)
		{
			base.WritePacketData(protocol, buffer, pf);
		}
	}
}
#endif
