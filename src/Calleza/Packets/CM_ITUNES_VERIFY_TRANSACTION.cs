/*
 * Carries a product id and its receipt string, written and read as two strings in the same order,
 * with the MSPacket base step run after the fields.
 */
namespace Calleza.Packets
{
    using BranoVex.Network;
    using BranoVex.Network.Buffer;
    using BranoVex.Network.Packets;

    public class CM_ITUNES_VERIFY_TRANSACTION : MSPacket
    {
        public string productId;
        public string receiptData;

        public CM_ITUNES_VERIFY_TRANSACTION() { }

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            // productId must come before receiptData on both sides, since the two strings carry no
            // tags and are told apart only by position.
            this.productId = protocol.ReadString(buffer);
            this.receiptData = protocol.ReadString(buffer);

            base.ReadPacketData(protocol, buffer, pf);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            protocol.WriteString(buffer, this.productId);
            protocol.WriteString(buffer, this.receiptData);

            base.WritePacketData(protocol, buffer, pf);
        }
    }
}
