#if !UNITY_EDITOR || UNITY_TVOS


/// <summary>
/// Invite offline
/// </summary>
namespace Calleza.Packets
{
	public class CM_INVITE_OFFLINE : MSPacket
	{
		public long[] friendsToInvite;
		public CM_INVITE_OFFLINE()
		{
		}

		protected override void ReadPacketData (BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf)
		{
			friendsToInvite = new long[buffer.getShort()];
			for(int i = 0; i < friendsToInvite.Length; i++)
			{
				friendsToInvite[i] = protocol.ReadLong(buffer);
			}
			base.ReadPacketData (protocol, buffer, pf);
		}

		protected override void WritePacketData (BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf)
		{
			protocol.WriteShort(buffer, friendsToInvite.Length);
			for(int i = 0; i < friendsToInvite.Length; i++)
			{
				protocol.WriteLong(buffer, friendsToInvite[i]);
			}
			base.WritePacketData (protocol, buffer, pf);
		}
	}
}
#endif
