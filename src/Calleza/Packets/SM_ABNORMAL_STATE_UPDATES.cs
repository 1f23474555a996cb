/*
 * Batches SM_ABNORMAL_STATE_UPDATE packets under an int frameId, framing each nested packet with a
 * short byte length so the reader can move to the next entry whatever the nested parser consumed.
 */
using BranoVex.Network;
using BranoVex;
using BranoVex.Network.Packets;
using BranoVex.Network.Buffer;
namespace Calleza.Packets
{
	public class SM_ABNORMAL_STATE_UPDATES : Packet
	{
		public int frameId;
		public SM_ABNORMAL_STATE_UPDATE[] updates;
		public SM_ABNORMAL_STATE_UPDATES () : base()
		{
		}
		protected override void ReadPacketData (IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			this.frameId = protocol.ReadInt (buffer);
			this.updates = new SM_ABNORMAL_STATE_UPDATE[buffer.getShort ()];
			for (int i = 0; i < this.updates.Length; i++) {
				int length = protocol.ReadShort (buffer);
				int position = buffer.Position;
				// The cast throws InvalidCastException if the factory builds any other packet type
				// from these bytes.
				this.updates [i] = (SM_ABNORMAL_STATE_UPDATE)pf.CreatePacket (buffer, null);
				buffer.position (position + length);
			}
		}
		protected override void WritePacketData (IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteInt (buffer, this.frameId);
			protocol.WriteShort (buffer, this.updates.Length);
			for (int i = 0; i < this.updates.Length; i++) {
				// A placeholder 0 is written first, then the body, then the prefix is patched;
				// e.g. a body spanning positions 12 to 19 patches 7, which excludes the 2-byte
				// prefix itself.
				int lengthPosition = buffer.Position;
				protocol.WriteShort (buffer, 0);
				int bodyStart = buffer.Position;
				this.updates [i].SetPacketId (pf.GetPacketId (this.updates [i]));
				this.updates [i].WritePacketBody (protocol, buffer, pf);
				int endPosition = buffer.Position;
				buffer.position (lengthPosition);
				protocol.WriteShort (buffer, endPosition - bodyStart);
				buffer.position (endPosition);
			}
		}
	}
}
