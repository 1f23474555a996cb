/*
 * Carries one fishbowl slot: its id, its state, an embedded FishBowlTemplate, the seconds until
 * the state changes and a video flag. A short length prefix frames the template. The reader uses
 * that prefix to skip exactly the template's bytes after the factory builds it. The writer
 * reserves the prefix, writes the body, then goes back and fills in the measured length.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using Calleza.Enums;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class SM_FISHBOWL_SLOT : Packet
    {
        public sbyte slotId;

        public FishBowlSlotState state;

        public FishBowlTemplate item;

        public int stateChangeTimeLeftSec;

        public bool mayOpenByVideo;

        public SM_FISHBOWL_SLOT()
        {
        }

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            slotId = protocol.ReadSByte(buffer);
            state = (FishBowlSlotState) protocol.ReadEnum(buffer, typeof (FishBowlSlotState));

            int itemLength = protocol.ReadShort(buffer);

            int itemPosition = buffer.Position;
            item = (FishBowlTemplate) pf.CreatePacket(buffer);
            // Seeking to itemPosition + itemLength, instead of trusting where CreatePacket
            // stopped, keeps the trailing fields aligned. For example, with the body starting at
            // 12 and a length of 10, reading resumes at 22.
            buffer.position(itemPosition + itemLength);

            stateChangeTimeLeftSec = protocol.ReadInt(buffer);
            mayOpenByVideo = protocol.ReadBool(buffer);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteSByte(buffer, slotId);
            protocol.WriteByte(buffer, (byte) state);

            int lengthPosition = buffer.Position;
            protocol.WriteShort(buffer, 0);
            int bodyStart = buffer.Position;
            item.SetPacketId(pf.GetPacketId(item));
            item.WritePacketBody(protocol, buffer, pf);
            int endPosition = buffer.Position;
            buffer.position(lengthPosition);
            // For a body written from 12 to 22 this stores 10, which matches what the reader adds
            // to its saved position.
            protocol.WriteShort(buffer, endPosition - bodyStart);
            // Returning to endPosition puts the trailing int and bool after the body rather than
            // over it.
            buffer.position(endPosition);

            protocol.WriteInt(buffer, stateChangeTimeLeftSec);
            protocol.WriteBool(buffer, mayOpenByVideo);
        }
    }
}
