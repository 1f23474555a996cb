/*
 * Server message carrying a fish id and a skin id, one signed byte each and in that order. It
 * derives from Packet directly and calls no base read or write.
 */
using BranoVex.Network;
using BranoVex;
using BranoVex.Network.Packets;
using BranoVex.Network.Buffer;
namespace Calleza.Packets
{
	public class SM_BOUGHT_SKIN : Packet
	{
		public sbyte fishId;
		public sbyte skinId;
		public SM_BOUGHT_SKIN () : base()
		{
		}
		protected override void ReadPacketData (IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			this.fishId = protocol.ReadSByte (buffer);
			this.skinId = protocol.ReadSByte (buffer);
		}
		protected override void WritePacketData (IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteSByte (buffer, this.fishId);
			protocol.WriteSByte (buffer, this.skinId);
		}
	}
}
