/*
 * Toggle cast that writes its on/off flag first and then the SM_SKILL_CAST fields, so the reader
 * must take the bool before the frame ids.
 */
using BranoVex.Network;
using BranoVex;
using BranoVex.Network.Packets;
using BranoVex.Network.Buffer;
namespace Calleza.Packets
{
	public class SM_TOGGLE_SKILL_CAST : SM_SKILL_CAST
	{
		public bool onOff;
		public SM_TOGGLE_SKILL_CAST () : base()
		{
		}
		protected override void ReadPacketData (IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			this.onOff = protocol.ReadBool (buffer);
			base.ReadPacketData (protocol, buffer, pf);
		}
		protected override void WritePacketData (IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteBool (buffer, this.onOff);
			base.WritePacketData (protocol, buffer, pf);
		}
	}
}
