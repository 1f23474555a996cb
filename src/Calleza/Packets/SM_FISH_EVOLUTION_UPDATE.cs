#if !UNITY_EDITOR || UNITY_TVOS

using BranoVex.Network.Packets;
using BranoVex.Network.Buffer;
using BranoVex.Network;

using Calleza.Enums;

namespace Calleza.Packets
{
	public class SM_FISH_EVOLUTION_UPDATE : Packet
	{
		public sbyte fishId;

		public sbyte evolution;

		public FishEvolutionState fishState;

		public long fishFinishedBreedingTimeMs;

		public SM_FISH_EVOLUTION_UPDATE()
		{
		}

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			fishId = protocol.ReadSByte(buffer);
			evolution = protocol.ReadSByte(buffer);
			fishState = (FishEvolutionState)protocol.ReadEnum(buffer, typeof(FishEvolutionState));
			fishFinishedBreedingTimeMs = protocol.ReadLong(buffer);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteSByte(buffer, fishId);
			protocol.WriteSByte(buffer, evolution);
			protocol.WriteByte(buffer, (byte)fishState);
			protocol.WriteLong(buffer, fishFinishedBreedingTimeMs);
		}
	}
}
#endif
