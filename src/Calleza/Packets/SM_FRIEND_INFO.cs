#if !UNITY_EDITOR || UNITY_TVOS

using BranoVex.Network.Packets;
using BranoVex.Network.Buffer;
using BranoVex.Network;


namespace Calleza.Packets
{
	public class SM_FRIEND_INFO : Packet
	{
		public FriendPD[] friendsList;
		public bool firstPacket;

		public SM_FRIEND_INFO()
		{
		}

		protected override void ReadPacketData (IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			friendsList = new FriendPD[buffer.getShort()];
			for(int i = 0; i < friendsList.Length; i++)
			{
				int packetSize = protocol.ReadShort(buffer);
				int readerIndex = buffer.Position;
				friendsList[i] = (FriendPD)pf.CreatePacket(buffer, null);
				buffer.position(readerIndex + packetSize);
			}
			firstPacket = protocol.ReadBool(buffer);
		}

		protected override void WritePacketData (IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteShort(buffer, friendsList.Length);
			for(int i = 0; i < friendsList.Length; i++)
			{
				int lengthPosition = buffer.Position;
				protocol.WriteShort(buffer, 0);
				int bodyStart = buffer.Position;
				friendsList[i].SetPacketId(pf.GetPacketId(friendsList[i]));
				friendsList[i].WritePacketBody(protocol, buffer, pf);
				int endPosition = buffer.Position;
				buffer.position(lengthPosition);
				protocol.WriteShort(buffer, endPosition - bodyStart);
				buffer.position(endPosition);
			}
			protocol.WriteBool(buffer, firstPacket);
		}
	}
} 
#endif
