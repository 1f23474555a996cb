/*
 * Serializes a packet carrying an int frame id, a long owner id and a signed byte evolution value.
 * Both overrides handle the values in that same order through the supplied protocol.
 */
using BranoVex.Network.Buffer;

namespace Calleza.Packets
{
	public class SM_EATER_EVOLVED : BranoVex.Network.Packets.Packet
	{
		public int frameId;
		public long ownerId;
		public sbyte evolution;
		public SM_EATER_EVOLVED()
		{
		}

		/// <summary>
		/// The field order must match WritePacketData exactly, because each read takes the next
		/// value from the buffer in sequence.
		/// </summary>
		protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf)
		{
			frameId = protocol.ReadInt(buffer);
			ownerId = protocol.ReadLong(buffer);
			evolution = protocol.ReadSByte(buffer);
		}

		protected override void WritePacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf)
		{
			protocol.WriteInt(buffer, frameId);
			protocol.WriteLong(buffer, ownerId);
			protocol.WriteSByte(buffer,evolution);
		}
	}
}
