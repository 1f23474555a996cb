/*
 * Server reply to a skin selection: the fish and skin ids as signed bytes, then a SkinSelectResult
 * code as one byte. Unlike CM_SELECT_SKIN, it derives from Packet and calls no base method.
 */
using BranoVex.Network;
using BranoVex;
using BranoVex.Network.Packets;
using BranoVex.Network.Buffer;
namespace Calleza.Packets
{
	public class SM_SELECT_SKIN : Packet
	{
		public sbyte fishId;
		public sbyte skinId;
		public Calleza.Enums.SkinSelectResult result;
		public SM_SELECT_SKIN () : base()
		{
		}
		protected override void ReadPacketData (IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			this.fishId = protocol.ReadSByte (buffer);
			this.skinId = protocol.ReadSByte (buffer);
			this.result = (Calleza.Enums.SkinSelectResult)protocol.ReadEnum (buffer, typeof(Calleza.Enums.SkinSelectResult));
		}
		protected override void WritePacketData (IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteSByte (buffer, this.fishId);
			protocol.WriteSByte (buffer, this.skinId);
			// The result is cast to a byte, so its enum values must fit in 0–255.
			protocol.WriteByte (buffer, (byte)this.result);
		}
	}
}
