#if !UNITY_EDITOR || UNITY_TVOS


/// <summary>
/// Player status packet
/// </summary>
namespace Calleza.Packets
{
	public class CM_PLAYERS_STATUS_EX : CM_PLAYERS_STATUS
	{
		public string mySocialServiceName;

		public CM_PLAYERS_STATUS_EX()
		{
		}

		protected override void ReadPacketData (BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf)
		{
			mySocialServiceName = protocol.ReadString(buffer);

			base.ReadPacketData (protocol, buffer, pf);
		}

		protected override void WritePacketData (BranoVex.Network.IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf)
		{
			protocol.WriteString(buffer, mySocialServiceName);
			base.WritePacketData (protocol, buffer, pf);
		}
	}
} 
#endif
