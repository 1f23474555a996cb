/*
 * Carries four campaign strings as an MSPacket subclass. The reader and the writer handle network,
 * campaign, adgroup and creative in the same fixed order. Each then calls the base class, so
 * whatever MSPacket reads or writes comes after these four strings in the buffer.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class CM_CLIENT_CAMPAIGN_INFO : MSPacket
    {
        public string network;

        public string campaign;
        
        public string adgroup;

        public string creative;

        public CM_CLIENT_CAMPAIGN_INFO()
        {
        }
        
        /// <summary>
        /// The reads must match the writer field for field, because swapping any two lines shifts
        /// every later string into the wrong field.
        /// </summary>
        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            network = protocol.ReadString(buffer);
            campaign = protocol.ReadString(buffer);
            adgroup = protocol.ReadString(buffer);
            creative = protocol.ReadString(buffer);
            base.ReadPacketData(protocol, buffer, pf);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteString(buffer, network);
            protocol.WriteString(buffer, campaign);
            protocol.WriteString(buffer, adgroup);
            protocol.WriteString(buffer, creative);
            base.WritePacketData(protocol, buffer, pf);
        }
    }
}
