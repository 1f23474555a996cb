/*
 * Serializes one string, facebookId, followed by the MSPacket base data; the read side takes the
 * string first so the base class finds its data where the writer put it.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class CM_UPDATE_FACEBOOK_ID : MSPacket
    {
        /// <summary>
        /// Assigned by ReadPacketData on receipt; whatever value it holds is what WritePacketData
        /// sends.
        /// </summary>
        public string facebookId;
        
        #region Packet
        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            facebookId = protocol.ReadString(buffer);
            base.ReadPacketData(protocol, buffer, pf);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteString(buffer, facebookId);
            base.WritePacketData(protocol, buffer, pf);
        }
        #endregion
    }
}
