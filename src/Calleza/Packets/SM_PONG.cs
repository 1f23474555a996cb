/*
 * Carries one long, serverTimeMs, as its entire payload, read and written directly through the
 * protocol with no base class call.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class SM_PONG : Packet
    {
        public long serverTimeMs;

        #region Packet
        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            serverTimeMs = protocol.ReadLong(buffer);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteLong(buffer, serverTimeMs);
        }
        #endregion
    }
}
