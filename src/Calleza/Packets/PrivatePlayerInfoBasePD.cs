namespace Calleza.Packets
{
    using BranoVex.Network;
    using BranoVex.Network.Buffer;
    using BranoVex.Network.Packets;

    /// <summary>
    /// Moves one int, the premium currency amount, with no base call, so that value is the whole
    /// payload this class reads or writes.
    /// </summary>
    public class PrivatePlayerInfoBasePD : Packet
    {
        public int premiumCurrency;

        public PrivatePlayerInfoBasePD() { }

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            // As an int, the amount is limited to the Int32 range on both sides.
            this.premiumCurrency = protocol.ReadInt(buffer);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            protocol.WriteInt(buffer, this.premiumCurrency);
        }
    }
}
