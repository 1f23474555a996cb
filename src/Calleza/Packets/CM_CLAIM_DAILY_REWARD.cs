/*
 * Request with no fields of its own. Read and write pass straight to MSPacket, so its wire content
 * is whatever that base class serialises.
 */
using BranoVex.Network;
using BranoVex;
using BranoVex.Network.Packets;
using BranoVex.Network.Buffer;
namespace Calleza.Packets
{
	public class CM_CLAIM_DAILY_REWARD : MSPacket
	{
		public CM_CLAIM_DAILY_REWARD () : base()
		{
		}
		protected override void ReadPacketData (IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			base.ReadPacketData (protocol, buffer, pf);
		}
		protected override void WritePacketData (IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			base.WritePacketData (protocol, buffer, pf);
		}
	}
}
