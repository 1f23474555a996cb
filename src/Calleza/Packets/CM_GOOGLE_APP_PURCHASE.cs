/*
 * Holds two strings for an in-app purchase and moves them through the shared protocol, with
 * reading filling the fields in the same order writing emits them before the MSPacket base step
 * runs.
 */
namespace Calleza.Packets
{
    using BranoVex.Network;
    using BranoVex.Network.Buffer;
    using BranoVex.Network.Packets;

    public class CM_GOOGLE_APP_PURCHASE : MSPacket
    {
        public string signedData;
        public string reciptData;

        public CM_GOOGLE_APP_PURCHASE() { }

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            // The order must match WritePacketData, signedData first and then reciptData;
            // reordering one side only makes the two strings swap on decode.
            this.signedData = protocol.ReadString(buffer);
            this.reciptData = protocol.ReadString(buffer);

            base.ReadPacketData(protocol, buffer, pf);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            protocol.WriteString(buffer, this.signedData);
            protocol.WriteString(buffer, this.reciptData);

            base.WritePacketData(protocol, buffer, pf);
        }
    }
}
