/*
 * Carries one player portrait packet nested inside this message, preceded by a 16-bit byte length
 * of the portrait body. Reading and writing handle the portrait first and then call the base
 * class, so the base class's own data sits after the portrait on the wire.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class CM_QUETTRA_PORTRAIT : MSPacket
    {
        public PlayerPortrait portrait;
		
		#region Packet
        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
			int packetSize = protocol.ReadShort(buffer);
			int beforeFB = buffer.Position;
			portrait = (PlayerPortrait) pf.CreatePacket(buffer, null);
			// Jumps to the recorded start plus the length prefix, so the base reader begins right
			// after the portrait however many bytes the factory consumed; for example, a start of
			// 10 and a length of 24 resume at 34.
			buffer.position(beforeFB + packetSize);
            base.ReadPacketData(protocol, buffer, pf);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            int sizePos = buffer.Position;
            // A zero placeholder that is overwritten at sizePos once the portrait body has been
            // written and its length is known.
            protocol.WriteShort(buffer, 0);
			int beforeFB = buffer.Position;
			portrait.SetPacketId(pf.GetPacketId(portrait));
			portrait.WritePacketBody(protocol, buffer, pf);
			int afterFB = buffer.Position;
			buffer.position(sizePos);
			protocol.WriteShort(buffer, afterFB - beforeFB);
			buffer.position(afterFB);
			base.WritePacketData(protocol, buffer, pf);
        }
        #endregion
    }
}
