#if !UNITY_EDITOR || UNITY_TVOS

using BranoVex.Network.Packets;
using BranoVex.Network.Buffer;
using BranoVex.Network;

using Calleza.Enums;

namespace Calleza.Packets
{
	public class SM_FISH_INFO : SM_FISH_INFO_STATS_UPDATE
	{
		public Rarity rarity;

		public FishLevelTemplate[] lvlInfos;

		public SM_FISH_EVOLUTION_INFO[] evolutions;

		public SM_FISH_INFO()
		{
		}

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			rarity = (Rarity)protocol.ReadEnum(buffer, typeof(Rarity));

			lvlInfos = new FishLevelTemplate[buffer.getShort()];
			for (int i = 0; i < lvlInfos.Length; i++)
			{
				int packetSize = protocol.ReadShort(buffer);

				int readerIndex = buffer.Position;
				lvlInfos[i] = (FishLevelTemplate)pf.CreatePacket(buffer, null);
				buffer.position(readerIndex + packetSize);
			}

			evolutions = new SM_FISH_EVOLUTION_INFO[buffer.getShort()];
			for (int i = 0; i < evolutions.Length; i++)
			{
				int packetSize = protocol.ReadShort(buffer);

				int readerIndex = buffer.Position;
				evolutions[i] = (SM_FISH_EVOLUTION_INFO)pf.CreatePacket(buffer, null);
				buffer.position(readerIndex + packetSize);
			}

			base.ReadPacketData(protocol, buffer, pf);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteByte(buffer, (byte)rarity);

			protocol.WriteShort(buffer, lvlInfos.Length);
			for (int i = 0; i < lvlInfos.Length; i++)
			{
				int lengthPosition = buffer.Position;
				protocol.WriteShort(buffer, 0);
				int bodyStart = buffer.Position;
				lvlInfos[i].SetPacketId(pf.GetPacketId(lvlInfos[i]));
				lvlInfos[i].WritePacketBody(protocol, buffer, pf);
				int endPosition = buffer.Position;
				buffer.position(lengthPosition);
				protocol.WriteShort(buffer, endPosition - bodyStart);
				buffer.position(endPosition);
			}

			protocol.WriteShort(buffer, evolutions.Length);
			for (int i = 0; i < evolutions.Length; i++)
			{
				int lengthPosition = buffer.Position;
				protocol.WriteShort(buffer, 0);
				int bodyStart = buffer.Position;
				evolutions[i].SetPacketId(pf.GetPacketId(evolutions[i]));
				evolutions[i].WritePacketBody(protocol, buffer, pf);
				int endPosition = buffer.Position;
				buffer.position(lengthPosition);
				protocol.WriteShort(buffer, endPosition - bodyStart);
				buffer.position(endPosition);
			}

			base.WritePacketData(protocol, buffer, pf);
		}

	}
}
#endif
