#if !UNITY_EDITOR || UNITY_TVOS

using BranoVex.Network.Packets;
using BranoVex.Network.Buffer;
using BranoVex.Network;

namespace Calleza.Packets
{
	public class SM_FISH_INFO_UPDATE : Packet
	{
		public sbyte fishId;
		public sbyte skinId;
		public int exp;

		public sbyte fishLvl;
	
		public long tournamentCooldownTimestamp;


		public SM_FISH_INFO_UPDATE()
		{
		}

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			fishId = protocol.ReadSByte(buffer);
			skinId = protocol.ReadSByte(buffer);
			exp = protocol.ReadInt(buffer);
			fishLvl = protocol.ReadSByte(buffer);
			tournamentCooldownTimestamp = protocol.ReadLong(buffer);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteSByte(buffer, fishId);
			protocol.WriteSByte(buffer, skinId);
			protocol.WriteInt(buffer, exp);
			protocol.WriteSByte(buffer, fishLvl);
			protocol.WriteLong(buffer, tournamentCooldownTimestamp);
		}
	}
}
#endif
