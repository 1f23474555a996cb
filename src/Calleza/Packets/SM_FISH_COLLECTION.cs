#if !UNITY_EDITOR || UNITY_TVOS

using BranoVex.Network.Packets;
using BranoVex.Network.Buffer;
using BranoVex.Network;

namespace Calleza.Packets
{
	public class SM_FISH_COLLECTION : Packet
	{
		public SM_FISH_INFO[] fishes;

		public SM_FISH_COLLECTION()
		{
		}

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			fishes = new SM_FISH_INFO[buffer.getShort()];
			for (int i = 0; i < fishes.Length; i++)
			{
				int packetSize = protocol.ReadShort(buffer);

				int readerIndex = buffer.Position;
				fishes[i] = (SM_FISH_INFO)pf.CreatePacket(buffer, null);
				buffer.position(readerIndex + packetSize);
			}
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteShort(buffer, fishes.Length);
			for (int i = 0; i < fishes.Length; i++)
			{
				int lengthPosition = buffer.Position;
				protocol.WriteShort(buffer, 0);
				int bodyStart = buffer.Position;
				fishes[i].SetPacketId(pf.GetPacketId(fishes[i]));
				fishes[i].WritePacketBody(protocol, buffer, pf);
				int endPosition = buffer.Position;
				buffer.position(lengthPosition);
				protocol.WriteShort(buffer, endPosition - bodyStart);
				buffer.position(endPosition);
			}
		}
	}
}
#endif
