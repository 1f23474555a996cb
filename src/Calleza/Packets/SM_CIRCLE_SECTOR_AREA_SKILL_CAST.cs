/*
 * Sector-shaped area cast. The heading and an angle in degrees come first, then the
 * SM_AREA_SKILL_CAST fields, then the SM_SKILL_CAST ones, because each level writes its own data
 * before calling its base.
 */
using BranoVex.Network;
using BranoVex;
using BranoVex.Network.Packets;
using BranoVex.Network.Buffer;
namespace Calleza.Packets
{
	public class SM_CIRCLE_SECTOR_AREA_SKILL_CAST : SM_AREA_SKILL_CAST
	{
		public float heading;
		public int angDeg;
		public SM_CIRCLE_SECTOR_AREA_SKILL_CAST () : base()
		{
		}
		protected override void ReadPacketData (IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			this.heading = protocol.ReadFloat (buffer);
			this.angDeg = protocol.ReadInt (buffer);
			base.ReadPacketData (protocol, buffer, pf);
		}
		protected override void WritePacketData (IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteFloat (buffer, this.heading);
			protocol.WriteInt (buffer, this.angDeg);
			base.WritePacketData (protocol, buffer, pf);
		}
	}
}
