/*
 * Moves one int reward value, written before the MSPacket base step and read back the same way;
 * the base step adds no bytes at present, so the int is the whole payload.
 */
namespace Calleza.Packets
{
    using BranoVex.Network;
    using BranoVex.Network.Buffer;
    using BranoVex.Network.Packets;

    public class SM_CLIENT_UPDATE_REWARD : MSPacket
    {
        public int reward;

        public SM_CLIENT_UPDATE_REWARD() { }

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            // The reward is read before the base step to mirror WritePacketData's order.
            this.reward = protocol.ReadInt(buffer);

            base.ReadPacketData(protocol, buffer, pf);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) {
            protocol.WriteInt(buffer, this.reward);

            base.WritePacketData(protocol, buffer, pf);
        }
    }
}
