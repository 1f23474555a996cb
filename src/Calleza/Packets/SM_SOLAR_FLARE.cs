/*
 * Server message with a frame range and a caster id, in the same order and types as the first
 * three fields of SM_SKILL_CAST. It stands alone on Packet, with no skill type byte and no
 * duration helper.
 */
using BranoVex.Network;
using BranoVex;
using BranoVex.Network.Packets;
using BranoVex.Network.Buffer;
namespace Calleza.Packets
{
	public class SM_SOLAR_FLARE : Packet
	{
		public int frameId;
		public int endFrameId;
		public short casterId;
		public SM_SOLAR_FLARE () : base()
		{
		}
		protected override void ReadPacketData (IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			this.frameId = protocol.ReadInt (buffer);
			this.endFrameId = protocol.ReadInt (buffer);
			this.casterId = protocol.ReadShort (buffer);
		}
		protected override void WritePacketData (IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteInt (buffer, this.frameId);
			protocol.WriteInt (buffer, this.endFrameId);
			protocol.WriteShort (buffer, this.casterId);
		}
	}
}
