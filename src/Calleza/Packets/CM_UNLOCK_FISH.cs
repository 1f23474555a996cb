#if !UNITY_EDITOR || UNITY_TVOS

namespace Calleza.Packets
{
	public class CM_UNLOCK_FISH : MSPacket
	{
		public sbyte fishId;

		public sbyte evolutionId;

		public CM_UNLOCK_FISH()
		{
		}

		protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf)
		{
			fishId = protocol.ReadSByte(buffer);
			evolutionId = protocol.ReadSByte(buffer);
			base.ReadPacketData(protocol, buffer, pf);
		}

		protected override void WritePacketData(BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf)
		{
			protocol.WriteSByte(buffer, fishId);
			protocol.WriteSByte(buffer, evolutionId);
			base.WritePacketData(protocol, buffer, pf);
		}
	}
}
#endif
