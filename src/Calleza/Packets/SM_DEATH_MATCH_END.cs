/*
 * Carries the result at the end of a match: a frame number, a list of DeathMatchEndEntry
 * sub-packets, then a fixed run of reward and experience fields. ReadPacketData and
 * WritePacketData must handle the fields in the same order, because the stream holds no field
 * tags. Each entry is framed by a short byte length, so the reader can land after it whatever the
 * factory consumed.
 */
using BranoVex.Network.Buffer;

namespace Calleza.Packets
{
	public class SM_DEATH_MATCH_END : BranoVex.Network.Packets.Packet
	{
		public int frameId;
		public DeathMatchEndEntry[] result;
		public sbyte rewardedFishBlowSlot;
		public short coinReward;
		public int botTier;
		public float evoExp;
		public float foodExp;
		public float killsExp;
		public float killStreaksExp;
		public int videoWatchedCount;
		public bool disposable;
		public int pointer;
		public int placeAvg;

		public SM_DEATH_MATCH_END()
		{
		}

		protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf)
		{
			frameId = protocol.ReadInt(buffer);
			// The element count comes first as a short; a count of zero gives an empty array and
			// skips the loop.
			result = new DeathMatchEndEntry[buffer.getShort()];
			for (int i = 0; i < result.Length; ++i)
			{
				int size = protocol.ReadShort(buffer);
				var pos = buffer.Position;
				result[i] = (DeathMatchEndEntry)pf.CreatePacket(buffer, null);
				// The cursor is set from the length prefix rather than left where CreatePacket
				// stopped, so the next entry or field starts right after this entry's framed
				// bytes.
				buffer.position(pos+size);
			}
			// The trailing scalar fields follow the last entry and must match the write order
			// below exactly.
			rewardedFishBlowSlot = protocol.ReadSByte(buffer);
			coinReward = protocol.ReadShort(buffer);
			botTier = protocol.ReadInt(buffer);
			evoExp = protocol.ReadFloat(buffer);
			foodExp = protocol.ReadFloat(buffer);
			killsExp = protocol.ReadFloat(buffer);
			killStreaksExp = protocol.ReadFloat(buffer);
			videoWatchedCount = protocol.ReadInt(buffer);
			disposable = protocol.ReadBool(buffer);
			pointer = protocol.ReadInt(buffer);
			placeAvg = protocol.ReadInt(buffer);
		}

		protected override void WritePacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf)
		{
			protocol.WriteInt(buffer, frameId);
			// result and each of its entries must be non-null here, or the Length and method calls
			// throw.
			protocol.WriteShort(buffer, result.Length);
			for (int i = 0; i < result.Length; ++i)
			{
				int lengthPosition = buffer.Position;
				// Zero is a placeholder for the entry's length, patched once the body size is
				// known. For example, a prefix at 100 with a body from 102 to 112 gets 10 written
				// back at 100, and the cursor then returns to 112.
				protocol.WriteShort(buffer, 0);
				int bodyStart = buffer.Position;
				result[i].SetPacketId(pf.GetPacketId(result[i]));
				result[i].WritePacketBody(protocol, buffer, pf);
				int endPosition = buffer.Position;
				buffer.position(lengthPosition);
				protocol.WriteShort(buffer, endPosition - bodyStart);
				buffer.position(endPosition);
			}
			protocol.WriteSByte(buffer, rewardedFishBlowSlot);
			protocol.WriteShort(buffer, coinReward);
			protocol.WriteInt(buffer, botTier);
			protocol.WriteFloat(buffer, evoExp);
			protocol.WriteFloat(buffer, foodExp);
			protocol.WriteFloat(buffer, killsExp);
			protocol.WriteFloat(buffer, killStreaksExp);
			protocol.WriteInt(buffer, videoWatchedCount);
			protocol.WriteBool(buffer, disposable);
			protocol.WriteInt(buffer, pointer);
			protocol.WriteInt(buffer, placeAvg);
		}
	}
}
