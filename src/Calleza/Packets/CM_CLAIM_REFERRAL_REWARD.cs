/*
 * Client request packet with no fields of its own. Reading and writing simply defer to the
 * MSPacket base, so the body is whatever the base reads and writes.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using Calleza.Enums;

namespace Calleza.Packets
{
	public class CM_CLAIM_REFERRAL_REWARD : MSPacket
    {
		#region constructor

		public CM_CLAIM_REFERRAL_REWARD()
		{
		}

		#endregion

		#region methods to and from data

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			base.ReadPacketData(protocol, buffer, pf);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			base.WritePacketData(protocol, buffer, pf);
		}

		#endregion
	}
}
