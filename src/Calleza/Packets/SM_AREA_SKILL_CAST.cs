/*
 * Skill-cast message that puts an area effect type and a radius in front of the fields
 * SM_SKILL_CAST serialises. Its own subclasses in turn put their fields ahead of these.
 */
using Calleza.Enums;
using BranoVex.Network;
using BranoVex;
using BranoVex.Network.Packets;
using BranoVex.Network.Buffer;
namespace Calleza.Packets
{
	public class SM_AREA_SKILL_CAST : SM_SKILL_CAST
	{
		public AreaEffectType effectType;
		public float radius;
		public SM_AREA_SKILL_CAST () : base()
		{
		}
		protected override void ReadPacketData (IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			this.effectType = (AreaEffectType)protocol.ReadEnum (buffer, typeof(AreaEffectType));
			this.radius = protocol.ReadFloat (buffer);
			base.ReadPacketData (protocol, buffer, pf);
		}
		protected override void WritePacketData (IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			// The effect type goes out as a single byte, so its enum values must fit in 0–255.
			protocol.WriteByte (buffer, (byte)this.effectType);
			protocol.WriteFloat (buffer, this.radius);
			base.WritePacketData (protocol, buffer, pf);
		}
	}
}
