/*
 * Server packet giving an address, a port and an auth token, stored as string, int and string.
 * Both read and write use that order.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using Calleza.Enums;

namespace Calleza.Packets
{
	public class SM_CONNECT_TO_TABLE : Packet
	{
		#region fields

		public string ip;
		public int port;
		public string authToken;

		#endregion

		#region constructor

		public SM_CONNECT_TO_TABLE()
		{
		}

		#endregion

		#region methods to and from data

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			// Reads the host before the port and the token, and WritePacketData must keep the same
			// order.
			ip = protocol.ReadString(buffer);
			port = protocol.ReadInt(buffer);
			authToken = protocol.ReadString(buffer);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteString(buffer, ip);
			protocol.WriteInt(buffer, port);
			protocol.WriteString(buffer, authToken);
		}

		#endregion
	}
}
