/*
 * Sends one offline reward: an id, a reward type, a counted list of string arguments and a nested
 * reward template. Fields are written and read in the same order. The template is framed by a
 * 16-bit body length, which the writer patches after the body and the reader uses to jump past the
 * body.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class SM_OFFLINE_REWARD : Packet
    {
        public long id;
		public Calleza.Enums.OfflineRewardType rewardType;
		public string[] args;
		public FishBowlTemplate reward;

        #region Packet
        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            id = protocol.ReadLong(buffer);
			// The reward type is read through the protocol's enum reader with the enum's type, and
			// written below as a single byte.
			rewardType = (Calleza.Enums.OfflineRewardType) protocol.ReadEnum(buffer, typeof(Calleza.Enums.OfflineRewardType));
			// A 16-bit count precedes the arguments; each argument is then read as a protocol
			// string, and a count of zero gives an empty array.
			args = new string[buffer.getShort()];
			for(int i = 0; i < args.Length; i++)
			{
				args[i] = protocol.ReadString(buffer);
			}
			int packetSize = protocol.ReadShort(buffer);
			int beforeFB = buffer.Position;
			reward = (FishBowlTemplate) pf.CreatePacket(buffer, null);
			// Leaves the position at the end of the reward body as framed by its prefix; the
			// reward is the last field, so nothing follows in this packet.
			buffer.position(beforeFB + packetSize);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteLong(buffer, id);
            protocol.WriteByte(buffer, (byte) rewardType);
			protocol.WriteShort(buffer, args.Length);
			for(int i = 0; i < args.Length; i++)
			{
				protocol.WriteString(buffer, args[i]);
			}
			// The length is written as a zero placeholder and then overwritten with endPosition
			// minus bodyStart, which counts the body only and not the two-byte prefix.
			int lengthPosition = buffer.Position;
			protocol.WriteShort(buffer, 0);
			int bodyStart = buffer.Position;
			reward.SetPacketId(pf.GetPacketId(reward));
			reward.WritePacketBody(protocol, buffer, pf);
			int endPosition = buffer.Position;
			buffer.position(lengthPosition);
			protocol.WriteShort(buffer, endPosition - bodyStart);
			buffer.position(endPosition);
        }
        #endregion
    }
}
