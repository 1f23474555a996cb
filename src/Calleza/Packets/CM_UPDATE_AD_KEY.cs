/*
 * Carries a single ad key string in both directions, followed by the MSPacket base step, which
 * currently adds no bytes.
 */
namespace Calleza.Packets
{
    using BranoVex.Network;
    using BranoVex.Network.Buffer;
    using BranoVex.Network.Packets;

    public class CM_UPDATE_AD_KEY : MSPacket
    {
        public string adKey;

        public CM_UPDATE_AD_KEY() { }

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            // The key is the whole payload of this packet, so the string read here has to be the
            // only value written by WritePacketData.
            this.adKey = protocol.ReadString(buffer);

            base.ReadPacketData(protocol, buffer, pf);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            protocol.WriteString(buffer, this.adKey);

            base.WritePacketData(protocol, buffer, pf);
        }
    }
}
