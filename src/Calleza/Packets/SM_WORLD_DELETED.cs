/*
 * Defines a packet whose read and write overrides are both empty, so nothing is taken from or
 * added to the buffer for its body.
 */
using BranoVex.Network.Buffer;

namespace Calleza.Packets
{
	//Empty
	public class SM_WORLD_DELETED : BranoVex.Network.Packets.Packet
	{
		public SM_WORLD_DELETED()
		{
		}

		protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf)
		{
		}

		protected override void WritePacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf)
		{
		}
	}
}
