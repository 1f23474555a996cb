/*
 * Carries one on/off flag for the double-coin-day state, written as a bool ahead of MSPacket's
 * data.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class SM_DOUBLE_COIN_DAY_STATE : MSPacket
    {
        public bool on;

        public SM_DOUBLE_COIN_DAY_STATE()
        {
        }

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            // Reading the flag before base mirrors WritePacketData. Reordering these steps would
            // shift every later field.
            on = protocol.ReadBool(buffer);
            base.ReadPacketData(protocol, buffer, pf);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteBool(buffer, on);
            base.WritePacketData(protocol, buffer, pf);
        }
    }
}
