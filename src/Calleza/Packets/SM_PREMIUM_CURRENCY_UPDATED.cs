/*
 * Sends an updated premium currency amount as one int, with no base call, so the int is the whole
 * payload of this packet.
 */
namespace Calleza.Packets
{
    using BranoVex.Network;
    using BranoVex.Network.Buffer;
    using BranoVex.Network.Packets;

    public class SM_PREMIUM_CURRENCY_UPDATED : Packet
    {
        public int premiumCurrency;

        public SM_PREMIUM_CURRENCY_UPDATED() { }

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            // The int read here mirrors WriteInt in WritePacketData, so the amount stays within
            // the Int32 range.
            this.premiumCurrency = protocol.ReadInt(buffer);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            protocol.WriteInt(buffer, this.premiumCurrency);
        }
    }
}
