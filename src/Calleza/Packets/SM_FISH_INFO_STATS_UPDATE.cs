#if !UNITY_EDITOR || UNITY_TVOS

using BranoVex.Network.Packets;
using BranoVex.Network.Buffer;
using BranoVex.Network;

namespace Calleza.Packets
{
	public class SM_FISH_INFO_STATS_UPDATE : SM_FISH_INFO_UPDATE
	{
		public int totalBattles;

		public int deaths;

		public int topOnePlacings;

		public int topThreePlacings;

		public int fishEaten;

		public int largestSize;
		public sbyte highestEvo;

		public sbyte highestKillStreak;

		public int trophies;


		public SM_FISH_INFO_STATS_UPDATE()
		{
		}

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			totalBattles = protocol.ReadInt(buffer);
			deaths = protocol.ReadInt(buffer);
			topOnePlacings = protocol.ReadInt(buffer);
			topThreePlacings = protocol.ReadInt(buffer);
			fishEaten = protocol.ReadInt(buffer);
			largestSize = protocol.ReadInt(buffer);
			highestEvo = protocol.ReadSByte(buffer);
			highestKillStreak = protocol.ReadSByte(buffer);
			trophies = protocol.ReadInt(buffer);
			base.ReadPacketData(protocol, buffer, pf);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteInt(buffer, totalBattles);
			protocol.WriteInt(buffer, deaths);
			protocol.WriteInt(buffer, topOnePlacings);
			protocol.WriteInt(buffer, topThreePlacings);
			protocol.WriteInt(buffer, fishEaten);
			protocol.WriteInt(buffer, largestSize);
			protocol.WriteSByte(buffer, highestEvo);
			protocol.WriteSByte(buffer, highestKillStreak);
			protocol.WriteInt(buffer, trophies);
			base.WritePacketData(protocol, buffer, pf);
		}
	}
}
#endif
