using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
	public class CM_FB_INVITES_REQUEST : MSPacket
	{
		public string[] invitedFbFriendIds;

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			invitedFbFriendIds = new string[buffer.getShort()];
			for (int i = 0; i < invitedFbFriendIds.Length; i++)
			{
				invitedFbFriendIds[i] = protocol.ReadString(buffer);
			}
			base.ReadPacketData(protocol, buffer, pf);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteShort(buffer, invitedFbFriendIds.Length);
			for (int i = 0; i < invitedFbFriendIds.Length; i++)
			{
				protocol.WriteString(buffer, invitedFbFriendIds[i]);
			}
			base.WritePacketData(protocol, buffer, pf);
		}
	}
}
