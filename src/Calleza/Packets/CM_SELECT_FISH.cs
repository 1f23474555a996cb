#if !UNITY_EDITOR || UNITY_TVOS


/// <summary>
/// Select fish package
/// </summary>
namespace Calleza.Packets
{
	public class CM_SELECT_FISH : MSPacket
	{
		public sbyte fishId;

		public CM_SELECT_FISH()
		{
		}

		protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf)
		{
			fishId = protocol.ReadSByte(buffer);
			base.ReadPacketData(protocol, buffer, pf);
		}

		protected override void WritePacketData(BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf)
		{
			protocol.WriteSByte(buffer, fishId);
			base.WritePacketData(protocol, buffer, pf);
		}
	}
}
#endif
