/*
 * Replies to a profile request with two nested packets in order: public player info, then stats.
 * Each is framed by its own 16-bit body length, and the writer patches each length after writing
 * that body. The reader seeks to each body's start plus its length, so the second packet's prefix
 * is found even if the first body was read short.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class SM_PROFILE_RESPONSE : Packet
    {
        public EMPublicPlayerInfoPD publicInfo;
		public EatMePlayerStatsPD stats;
        
		#region Packet
        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            int publicInfoPacketSize = protocol.ReadShort(buffer);
		    int beforePublicInfo = buffer.Position;
            publicInfo = (EMPublicPlayerInfoPD) pf.CreatePacket(buffer, null);
		    buffer.position(beforePublicInfo + publicInfoPacketSize);
		
		    // The stats prefix is read only after the seek past the public info body, so the order
		    // of the two blocks must not change.
		    int statsPacketSize = protocol.ReadShort(buffer);
		    int beforeStats = buffer.Position;
            stats = (EatMePlayerStatsPD) pf.CreatePacket(buffer, null);
		    buffer.position(beforeStats + statsPacketSize);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            int lengthPosition = buffer.Position;
            protocol.WriteShort(buffer, 0);
            int bodyStart = buffer.Position;
		    // Each nested packet is stamped with the id its type maps to in the factory before its
		    // body is written.
		    publicInfo.SetPacketId(pf.GetPacketId(publicInfo));
		    publicInfo.WritePacketBody(protocol, buffer, pf);
		    int endPosition = buffer.Position;
		    buffer.position(lengthPosition);
		    protocol.WriteShort(buffer, endPosition - bodyStart);
		    buffer.position(endPosition);
		
		    // The position variables are reused for the second block; they are reset from the
		    // current position, which is just past the first body, so the stats length is patched
		    // at its own slot.
		    lengthPosition = buffer.Position;
		    protocol.WriteShort(buffer, 0);
		    bodyStart = buffer.Position;
		    stats.SetPacketId(pf.GetPacketId(stats));
		    stats.WritePacketBody(protocol, buffer, pf);
		    endPosition = buffer.Position;
		    buffer.position(lengthPosition);
		    protocol.WriteShort(buffer, endPosition - bodyStart);
		    buffer.position(endPosition);
        }
        #endregion
    }
}
