/*
 * Active-skill cast with no extra fields. Read and write defer entirely to SM_SKILL_CAST, so it
 * carries the same frame range, caster and skill type byte.
 */
using BranoVex.Network;
using BranoVex;
using BranoVex.Network.Packets;
using BranoVex.Network.Buffer;
namespace Calleza.Packets
{
	public class SM_CAST_ACTIVE_SKILL : SM_SKILL_CAST
	{
		public SM_CAST_ACTIVE_SKILL () : base()
		{
		}
		protected override void ReadPacketData (IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			base.ReadPacketData (protocol, buffer, pf);
		}
		protected override void WritePacketData (IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			base.WritePacketData (protocol, buffer, pf);
		}
	}
}
