#if !UNITY_EDITOR || UNITY_TVOS

using BranoVex.Network.Packets;
using BranoVex.Network.Buffer;
using BranoVex.Network;

using Calleza.Enums;

namespace Calleza.Packets
{
	public class FishLevelTemplate : Packet
	{
		public int expCost;

		public BonusType bonus;

		public float bonusMod;

		public FishLevelTemplate()
		{
		}

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			expCost = protocol.ReadInt(buffer);
			bonus = (BonusType)protocol.ReadEnum(buffer, typeof(BonusType));
			bonusMod = protocol.ReadFloat(buffer);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteInt(buffer, expCost);
			protocol.WriteByte(buffer, (byte)bonus);
			protocol.WriteFloat(buffer, bonusMod);
		}
	}
}
#endif
