/*
 * Declares the achievement packets: AchievementReward holds one achievement id and its chip
 * amount, CM_ACHIEVEMENT_DONE holds a list of finished achievement ids, and SM_ACHIEVEMENT_REWARD
 * holds a list of nested AchievementReward packets. Each list goes on the wire as a short count
 * followed by its entries. Every read and write override handles its own fields before calling the
 * base method, so subclass fields come first in the buffer. The reward list reads back through the
 * packet factory.
 */
using Calleza.Enums;
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class AchievementReward : MSPacket
    {
        public AchievementID id;
        public int chipsReward;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            id = (AchievementID)protocol.ReadEnum(buffer, typeof(AchievementID));
            chipsReward = protocol.ReadInt(buffer);
            base.ReadPacketData(protocol, buffer, pf);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            // The id is narrowed to one byte on the wire, while the read side decodes it through
            // ReadEnum.
            protocol.WriteByte(buffer, (byte)id);
            protocol.WriteInt(buffer, chipsReward);
            base.WritePacketData(protocol, buffer, pf);
        }
    }

    public class CM_ACHIEVEMENT_DONE : MSPacket
    {
        public AchievementID[] achievements;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            // The count is read straight from the buffer as a short, so a count of zero gives an
            // empty array and the loop is skipped.
            achievements = new AchievementID[buffer.getShort()];
            for (int i = 0; i < achievements.Length; i++)
            {
                achievements[i] = (AchievementID)protocol.ReadEnum(buffer, typeof(AchievementID));
            }
            base.ReadPacketData(protocol, buffer, pf);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteShort(buffer, achievements.Length);
            for (int i = 0; i < achievements.Length; i++)
            {
                protocol.WriteByte(buffer, (byte)achievements[i]);
            }
            base.WritePacketData(protocol, buffer, pf);
        }
    }

    public class SM_ACHIEVEMENT_REWARD : MSPacket
    {
        public AchievementReward[] rewards;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            rewards = new AchievementReward[buffer.getShort()];
            for (int i = 0; i < rewards.Length; i++)
            {
                // Each nested reward has a short byte-length prefix, and pos marks where its body
                // starts.
                var length = protocol.ReadShort(buffer);                 // packet length
                var pos = buffer.Position;
                rewards[i] = (AchievementReward)pf.CreatePacket(buffer); // read packet
                // The reader jumps to the end of the declared body whatever CreatePacket consumed.
                // For example, with length 12 and pos 40, the next entry is read from 52.
                buffer.position(pos + length);                           // skip remaining data if any
            }
            base.ReadPacketData(protocol, buffer, pf);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteShort(buffer, rewards.Length);
            for (int i = 0; i < rewards.Length; i++)
            {
                int lengthPosition = buffer.Position;
                // A zero placeholder reserves the length slot, because the body size is known only
                // after the body is written.
                protocol.WriteShort(buffer, 0);
                int bodyStart = buffer.Position;
                // Each reward is stamped with the id the factory assigns to it before its body is
                // written.
                rewards[i].SetPacketId(pf.GetPacketId(rewards[i]));
                rewards[i].WritePacketBody(protocol, buffer, pf);
                int endPosition = buffer.Position;
                // Backpatch step: with lengthPosition 10, bodyStart 12 and endPosition 25, the
                // value 13 is written at 10 and writing resumes at 25.
                buffer.position(lengthPosition);
                protocol.WriteShort(buffer, endPosition - bodyStart);
                buffer.position(endPosition);
            }
            base.WritePacketData(protocol, buffer, pf);
        }
    }
}
