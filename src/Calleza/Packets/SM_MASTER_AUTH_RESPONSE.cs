/*
 * Sends a MasterAuthResponse value as a single byte and rebuilds it through ReadEnum with the
 * enum's type, with no base call since it extends Packet directly.
 */
namespace Calleza.Packets
{
    using Calleza.Enums;
    using BranoVex.Network;
    using BranoVex.Network.Buffer;
    using BranoVex.Network.Packets;

    public class SM_MASTER_AUTH_RESPONSE : Packet
    {
        public MasterAuthResponse authResponse;

        public SM_MASTER_AUTH_RESPONSE() { }

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            this.authResponse = (MasterAuthResponse) protocol.ReadEnum(buffer, typeof (MasterAuthResponse));
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            // The response value must fit in 0..255 to pass through the byte cast unchanged.
            protocol.WriteByte(buffer, (byte) this.authResponse);
        }
    }
}
