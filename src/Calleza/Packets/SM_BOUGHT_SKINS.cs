/*
 * Sends a short-counted list of SM_BOUGHT_SKIN packets, each wrapped in a short length prefix that
 * the reader uses to land on the next entry.
 */
using BranoVex.Network;
using BranoVex;
using BranoVex.Network.Packets;
using BranoVex.Network.Buffer;
namespace Calleza.Packets
{
	public class SM_BOUGHT_SKINS : Packet
	{
		public SM_BOUGHT_SKIN[] skins;
		public SM_BOUGHT_SKINS () : base()
		{
		}
		protected override void ReadPacketData (IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			this.skins = new SM_BOUGHT_SKIN[buffer.getShort ()];
			for (int i = 0; i < this.skins.Length; i++) {
				int length = protocol.ReadShort (buffer);
				int position = buffer.Position;
				this.skins [i] = (SM_BOUGHT_SKIN)pf.CreatePacket (buffer, null);
				// Seeking to position + length rather than trusting where CreatePacket stopped
				// keeps later entries aligned even if the nested read consumes a different number
				// of bytes.
				buffer.position (position + length);
			}
		}
		protected override void WritePacketData (IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteShort (buffer, this.skins.Length);
			for (int i = 0; i < this.skins.Length; i++) {
				int lengthPosition = buffer.Position;
				protocol.WriteShort (buffer, 0);
				int bodyStart = buffer.Position;
				// The id comes from pf before the body is written; the prefix is then patched with
				// endPosition - bodyStart and the position restored to the end.
				this.skins [i].SetPacketId (pf.GetPacketId (this.skins [i]));
				this.skins [i].WritePacketBody (protocol, buffer, pf);
				int endPosition = buffer.Position;
				buffer.position (lengthPosition);
				protocol.WriteShort (buffer, endPosition - bodyStart);
				buffer.position (endPosition);
			}
		}
	}
}
