/*
 * Serializes a single long, id, in front of whatever the MSPacket base class writes, and reads it
 * back from that same leading position.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class CM_CLAIM_OFFLINE_REWARD : MSPacket
    {
        public long id;

        #region Packet
        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            id = protocol.ReadLong(buffer);
            // The base data is read after id because WritePacketData writes id first; swapping
            // either order would misalign every later field.
            base.ReadPacketData(protocol, buffer, pf);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteLong(buffer, id);
            base.WritePacketData(protocol, buffer, pf);
        }
        #endregion
    }
}
