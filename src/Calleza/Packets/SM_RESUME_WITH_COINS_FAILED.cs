/*
 * Has no payload of its own, because reading and writing pass straight through to MSPacket. This
 * gives it the same layout as the tournament failure packet.
 */
using BranoVex.Network.Buffer;

namespace Calleza.Packets
{
	public class SM_RESUME_WITH_COINS_FAILED : MSPacket
	{
		public SM_RESUME_WITH_COINS_FAILED()
		{
		}

		protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf)
		{
			base.ReadPacketData(protocol, buffer, pf);
		}

        protected override void WritePacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf)
		{
			base.WritePacketData(protocol, buffer, pf);
		}
	}
}
