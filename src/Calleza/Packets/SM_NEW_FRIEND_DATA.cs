#if !UNITY_EDITOR || UNITY_TVOS

using BranoVex.Network.Packets;
using BranoVex.Network.Buffer;
using BranoVex.Network;

using Calleza.Enums;

namespace Calleza.Packets
{
	public class SM_NEW_FRIEND_DATA : Packet
	{
		public FriendPD friendData;
		public bool supressNotification;

		public SM_NEW_FRIEND_DATA()
		{
		}

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			int packetSize = protocol.ReadShort(buffer);
			int readerIndex = buffer.Position;
			friendData = (FriendPD)pf.CreatePacket(buffer, null);
			buffer.position(readerIndex + packetSize);
			supressNotification = protocol.ReadBool(buffer);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			int lengthPosition = buffer.Position;
			protocol.WriteShort(buffer, 0);
			int bodyStart = buffer.Position;
			friendData.SetPacketId(pf.GetPacketId(friendData));
			friendData.WritePacketBody(protocol, buffer, pf);
			int endPosition = buffer.Position;
			buffer.position(lengthPosition);
			protocol.WriteShort(buffer, endPosition - bodyStart);
			buffer.position(endPosition);
			protocol.WriteBool(buffer, supressNotification);
		}
	}
} 
#endif
