/*
 * Reports the outcome of opening a fishbowl slot: the slot id, the template id, a result value and
 * a list of FishBowlOpenReward entries. The rewards are framed like the other fishbowl lists: a
 * count, then bodies that each carry a length prefix. The reader builds each reward through the
 * factory and then skips by the stated length, while the writer fills in each length after writing
 * the body.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using Calleza.Enums;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    /* ONEWAY {
        "direction" : "s2c",
        "packetId" : "SM_OPEN_FISHBOWL_SLOT"
    }
    */
    public class SM_OPEN_FISHBOWL_SLOT : Packet
    {
        public sbyte slotId;

        public short fishbowlTemplateId;

        public FishBowlOpenResult result;

        public FishBowlOpenReward[] rewards;

        public SM_OPEN_FISHBOWL_SLOT()
        {
        }

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            slotId = protocol.ReadSByte(buffer);
            fishbowlTemplateId = protocol.ReadShort(buffer);
            // The three header fields are read in the order the writer emits them, and the result
            // arrives as the single byte produced by the cast in WritePacketData.
            result = (FishBowlOpenResult) protocol.ReadEnum(buffer, typeof (FishBowlOpenResult));

            // A count of zero gives an empty array, while the header fields above have already
            // been read.
            rewards = new FishBowlOpenReward[buffer.getShort()];
            for (var i = 0; i < rewards.Length; i++)
            {
                int packetLength = protocol.ReadShort(buffer);

                int templatePosition = buffer.Position;
                rewards[i] = (FishBowlOpenReward) pf.CreatePacket(buffer);
                // Resuming at templatePosition + packetLength keeps the next reward's prefix
                // aligned even if a reward's reader consumes fewer bytes than were written.
                buffer.position(templatePosition + packetLength);
            }
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteSByte(buffer, slotId);
            protocol.WriteShort(buffer, fishbowlTemplateId);
            // Only one byte is written for the result, so this cast keeps just the low eight bits
            // of its value.
            protocol.WriteByte(buffer, (byte) result);
            protocol.WriteShort(buffer, rewards.Length);
            for (var i = 0; i < rewards.Length; i++)
            {
                int lengthPosition = buffer.Position;
                // Zero is a placeholder for this reward's length. rewards[i] must not be null, or
                // the SetPacketId call below throws.
                protocol.WriteShort(buffer, 0);
                int bodyStart = buffer.Position;
                rewards[i].SetPacketId(pf.GetPacketId(rewards[i]));
                rewards[i].WritePacketBody(protocol, buffer, pf);
                int endPosition = buffer.Position;
                buffer.position(lengthPosition);
                protocol.WriteShort(buffer, endPosition - bodyStart);
                buffer.position(endPosition);
            }
        }
    }
}
