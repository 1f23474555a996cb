#if !UNITY_EDITOR || UNITY_TVOS

using BranoVex.Network.Packets;
using BranoVex.Network.Buffer;
using BranoVex.Network;

using Calleza.Enums;

namespace Calleza.Packets
{
	public class SM_CLAIM_FISH_RESULT : Packet
	{
		public sbyte fishId;

		public sbyte evolutionId;

		public FishUnlockResult result;

		public SM_CLAIM_FISH_RESULT()
		{
		}

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			fishId = protocol.ReadSByte(buffer);
			evolutionId = protocol.ReadSByte(buffer);
			result = (FishUnlockResult)protocol.ReadEnum(buffer, typeof(FishUnlockResult));
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteSByte(buffer, fishId);
			protocol.WriteSByte(buffer, evolutionId);
			protocol.WriteByte(buffer, (byte)result);
		}
	}
}
#endif
