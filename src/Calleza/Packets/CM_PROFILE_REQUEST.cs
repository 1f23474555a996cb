/*
 * Serializes one long, uniqueId, before the MSPacket base data and reads it back from the same
 * leading position, so both overrides must keep uniqueId first.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class CM_PROFILE_REQUEST : MSPacket
    {
        public long uniqueId;

        #region Packet
        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            uniqueId = protocol.ReadLong(buffer);
            // Called only after uniqueId is consumed, which matches the write side, where uniqueId
            // precedes the base data.
            base.ReadPacketData(protocol, buffer, pf);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteLong(buffer, uniqueId);
            base.WritePacketData(protocol, buffer, pf);
        }
        #endregion
    }
}
