#if !UNITY_EDITOR || UNITY_TVOS


/// <summary>
/// Player status packet
/// </summary>
namespace Calleza.Packets
{
	public class CM_PLAYERS_STATUS : MSPacket
	{
		public string[] facebookUserIds;
		public string[] googlePlayUserIds;
		public string[] gameCenterUserIds;

		public CM_PLAYERS_STATUS()
		{
		}

		protected override void ReadPacketData (BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf)
		{
			facebookUserIds = new string[buffer.getShort()];
			for(int i = 0; i < facebookUserIds.Length; i++)
			{
				facebookUserIds[i] = protocol.ReadString(buffer);
			}
			googlePlayUserIds = new string[buffer.getShort()];
			for(int i = 0; i < googlePlayUserIds.Length; i++)
			{
				googlePlayUserIds[i] = protocol.ReadString(buffer);
			}
			gameCenterUserIds = new string[buffer.getShort()];
			for(int i = 0; i < gameCenterUserIds.Length; i++)
			{
				gameCenterUserIds[i] = protocol.ReadString(buffer);
			}
			base.ReadPacketData (protocol, buffer, pf);
		}

		protected override void WritePacketData (BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf)
		{
			protocol.WriteShort(buffer, facebookUserIds.Length);
			for(int i = 0; i < facebookUserIds.Length; i++)
			{
				protocol.WriteString(buffer, facebookUserIds[i]);
			}
			protocol.WriteShort(buffer, googlePlayUserIds.Length);
			for(int i = 0; i < googlePlayUserIds.Length; i++)
			{
				protocol.WriteString(buffer, googlePlayUserIds[i]);
			}
			protocol.WriteShort(buffer, gameCenterUserIds.Length);
			for(int i = 0; i < gameCenterUserIds.Length; i++)
			{
				protocol.WriteString(buffer, gameCenterUserIds[i]);
			}
			base.WritePacketData (protocol, buffer, pf);
		}
	}
} 
#endif
