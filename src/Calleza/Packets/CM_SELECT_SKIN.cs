/*
 * Request to pick a skin for a fish. Two signed bytes, fish then skin, come before the MSPacket
 * base data, and reading mirrors writing in that order.
 */
using BranoVex.Network;
using BranoVex;
using BranoVex.Network.Packets;
using BranoVex.Network.Buffer;
namespace Calleza.Packets
{
	public class CM_SELECT_SKIN : MSPacket
	{
		public sbyte fishId;
		public sbyte skinId;
		public CM_SELECT_SKIN () : base()
		{
		}
		protected override void ReadPacketData (IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			// Each id is one signed byte, so it can only hold values from -128 to 127.
			this.fishId = protocol.ReadSByte (buffer);
			this.skinId = protocol.ReadSByte (buffer);
			base.ReadPacketData (protocol, buffer, pf);
		}
		protected override void WritePacketData (IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteSByte (buffer, this.fishId);
			protocol.WriteSByte (buffer, this.skinId);
			base.WritePacketData (protocol, buffer, pf);
		}
	}
}
