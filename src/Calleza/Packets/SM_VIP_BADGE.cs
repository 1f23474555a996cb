/*
 * Server packet whose body is empty, so the packet type alone is the message. Read and write add
 * nothing and do not call the base.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using Calleza.Enums;

namespace Calleza.Packets
{
	public class SM_VIP_BADGE : Packet
	{
		#region constructor

		public SM_VIP_BADGE()
		{
		}

		#endregion

		#region methods to and from data

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			
		}

		#endregion
	}

}
