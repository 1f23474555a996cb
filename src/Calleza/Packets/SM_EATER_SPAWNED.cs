/*
 * Announces one spawned eater: a length-framed EaterData sub-packet, followed by the frame number.
 * Here the frame number comes after the payload, unlike the other packets in this set, so read and
 * write keep that order.
 */
using BranoVex.Network.Buffer;

namespace Calleza.Packets
{
    public class SM_EATER_SPAWNED : BranoVex.Network.Packets.Packet
    {
        public EaterData EaterData;
        public int FrameNumber;

        public SM_EATER_SPAWNED()
        {
        }

        protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf)
        {
            int size = protocol.ReadShort(buffer);
            int pos = buffer.Position;
            this.EaterData = (EaterData)pf.CreatePacket(buffer, null);
            // Skipping to the end of the framed body puts FrameNumber at the right offset even if
            // EaterData read fewer bytes.
            buffer.position(pos + size);

            FrameNumber = protocol.ReadInt(buffer);
        }

        protected override void WritePacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf)
        {
            int lengthPosition = buffer.Position;
            // EaterData must be non-null. This zeroed prefix is later overwritten with the body
            // length, which leaves out the two prefix bytes.
            protocol.WriteShort(buffer, 0);
            int bodyStart = buffer.Position;
            this.EaterData.SetPacketId(pf.GetPacketId(this.EaterData));
            this.EaterData.WritePacketBody(protocol, buffer, pf);
            int endPosition = buffer.Position;
            buffer.position(lengthPosition);
            protocol.WriteShort(buffer, endPosition - bodyStart);
            buffer.position(endPosition);
            protocol.WriteInt(buffer, FrameNumber);
        }
    }
}
