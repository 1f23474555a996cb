/*
 * Carries a counted list of FishBowlTemplate entries, each framed by a short byte length. After
 * the factory builds an entry, the reader uses that length to skip past it. The writer reserves
 * each prefix as zero and fills it in with the measured body size.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class SM_FISHBOWL_TEMPLATES : Packet
    {
        public FishBowlTemplate[] templates;

        public SM_FISHBOWL_TEMPLATES()
        {
        }

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            // A count of zero gives an empty array, and the loop then reads nothing more.
            templates = new FishBowlTemplate[buffer.getShort()];
            for (var i = 0; i < templates.Length; i++)
            {
                int packetLength = protocol.ReadShort(buffer);

                int templatePosition = buffer.Position;
                templates[i] = (FishBowlTemplate) pf.CreatePacket(buffer);
                buffer.position(templatePosition + packetLength);
            }
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            // If templates is null, this line throws NullReferenceException before the list is
            // written.
            protocol.WriteShort(buffer, templates.Length);
            for (var i = 0; i < templates.Length; i++)
            {
                int lengthPosition = buffer.Position;
                protocol.WriteShort(buffer, 0);
                int bodyStart = buffer.Position;
                templates[i].SetPacketId(pf.GetPacketId(templates[i]));
                templates[i].WritePacketBody(protocol, buffer, pf);
                int endPosition = buffer.Position;
                buffer.position(lengthPosition);
                protocol.WriteShort(buffer, endPosition - bodyStart);
                // Each entry ends with the position back at its own end, so the next entry's
                // prefix follows directly after it.
                buffer.position(endPosition);
            }
        }
    }
}
