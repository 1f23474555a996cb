/*
 * Sends an experience total as a long followed by a level as an int, read back in that order, with
 * no base call since it extends Packet directly.
 */
namespace Calleza.Packets
{
    using BranoVex.Network;
    using BranoVex.Network.Buffer;
    using BranoVex.Network.Packets;

    public class SM_EXP_UPDATED : Packet
    {
        public long exp;
        public int lvl;

        public SM_EXP_UPDATED() { }

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            // exp comes first on both sides; reading lvl first would take its bytes from the start
            // of the long.
            this.exp = protocol.ReadLong(buffer);
            this.lvl = protocol.ReadInt(buffer);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            protocol.WriteLong(buffer, this.exp);
            protocol.WriteInt(buffer, this.lvl);
        }
    }
}
