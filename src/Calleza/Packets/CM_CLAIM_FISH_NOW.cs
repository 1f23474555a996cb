#if !UNITY_EDITOR || UNITY_TVOS

namespace Calleza.Packets
{
	public class CM_CLAIM_FISH_NOW : CM_UNLOCK_FISH
	{
		public int timeLeftSec;

		public CM_CLAIM_FISH_NOW()
		{
		}

		protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf)
		{
			timeLeftSec = protocol.ReadInt(buffer);
			base.ReadPacketData(protocol, buffer, pf);
		}

		protected override void WritePacketData(BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf)
		{
			protocol.WriteInt(buffer, timeLeftSec);
			base.WritePacketData(protocol, buffer, pf);
		}
	}
}
#endif
