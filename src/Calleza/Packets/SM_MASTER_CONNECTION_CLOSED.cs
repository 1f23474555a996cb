/*
 * Sends a ConnectionCloseReason as a single byte and reads it back through ReadEnum with that
 * enum's type. It also implements PacketForceHandledAfterDC, which adds no fields to the payload
 * here.
 */
namespace Calleza.Packets
{
    using Calleza.Enums;
    using BranoVex.Network;
    using BranoVex.Network.Buffer;
    using BranoVex.Network.Packets;

    public class SM_MASTER_CONNECTION_CLOSED : Packet, PacketForceHandledAfterDC
    {
        public ConnectionCloseReason reason;

        public SM_MASTER_CONNECTION_CLOSED() { }

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            this.reason = (ConnectionCloseReason) protocol.ReadEnum(buffer, typeof (ConnectionCloseReason));
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            // Reason values must stay within 0..255 to pass through this byte cast unchanged.
            protocol.WriteByte(buffer, (byte) this.reason);
        }
    }
}
