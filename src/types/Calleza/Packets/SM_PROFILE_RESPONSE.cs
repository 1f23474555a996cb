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
		
		    int statsPacketSize = protocol.ReadShort(buffer);
		    int beforeStats = buffer.Position;
            stats = (EatMePlayerStatsPD) pf.CreatePacket(buffer, null);
		    buffer.position(beforeStats + statsPacketSize);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteShort(buffer, 0);
		    publicInfo.SetPacketId(pf.GetPacketId(publicInfo));
		    publicInfo.WritePacketBody(protocol, buffer, pf);
		
		    protocol.WriteShort(buffer, 0);
		    stats.SetPacketId(pf.GetPacketId(stats));
		    stats.WritePacketBody(protocol, buffer, pf);
        }
        #endregion
    }
}
