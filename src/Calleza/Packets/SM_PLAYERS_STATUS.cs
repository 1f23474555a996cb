#if !UNITY_EDITOR || UNITY_TVOS

using BranoVex.Network.Packets;
using BranoVex.Network.Buffer;
using BranoVex.Network;


/// <summary>
/// Player status packet
/// </summary>
namespace Calleza.Packets
{
	public class SM_PLAYERS_STATUS : Packet
	{
		public PlayerStatusPD[] statuses;

		public SM_PLAYERS_STATUS()
		{
		}

		protected override void ReadPacketData (IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			statuses = new PlayerStatusPD[buffer.getShort()];
			for(int i = 0; i < statuses.Length; i++)
			{
				int packetSize = protocol.ReadShort(buffer);

				int readerIndex = buffer.Position;
				statuses[i] = (PlayerStatusPD)pf.CreatePacket(buffer, null);
				buffer.position(readerIndex + packetSize);
			}
		}

		protected override void WritePacketData (IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteShort(buffer, statuses.Length);
			for(int i = 0; i < statuses.Length; i++)
			{
				int lengthPosition = buffer.Position;
				protocol.WriteShort(buffer, 0);
				int bodyStart = buffer.Position;
				statuses[i].SetPacketId(pf.GetPacketId(statuses[i]));
				statuses[i].WritePacketBody(protocol, buffer, pf);
				int endPosition = buffer.Position;
				buffer.position(lengthPosition);
				protocol.WriteShort(buffer, endPosition - bodyStart);
				buffer.position(endPosition);
			}
		}
	}
} 
#endif
