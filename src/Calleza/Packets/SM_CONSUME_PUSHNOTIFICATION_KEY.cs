/*
 * Server packet with an empty body, so its arrival is the whole message. Both read and write do
 * nothing.
 */
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using Calleza.Enums;
using BranoVex.Network;

namespace Calleza.Packets
{
	public class SM_CONSUME_PUSHNOTIFICATION_KEY : Packet
	{
		#region constructor

		public SM_CONSUME_PUSHNOTIFICATION_KEY()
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
