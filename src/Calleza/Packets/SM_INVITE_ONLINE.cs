#if !UNITY_EDITOR || UNITY_TVOS

using BranoVex.Network.Packets;
using BranoVex.Network.Buffer;
using BranoVex.Network;

using Calleza.Enums;

namespace Calleza.Packets
{
	public class SM_INVITE_ONLINE : Packet
	{
		/// <summary>
		/// The player identifier.
		/// </summary>
		public long playerId;
		public bool sameServer;

		public SM_INVITE_ONLINE()
		{
		}

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			playerId = protocol.ReadLong(buffer);
			sameServer = protocol.ReadBool(buffer);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteLong(buffer, playerId);
			protocol.WriteBool(buffer, sameServer);
		}
	}
}
#endif
