/*
 * Reports a split at one frame as two lists of EaterData: eaters that were updated and eaters that
 * were newly created. Both lists use the same layout, a short count followed by length-prefixed
 * entries. They are read and written with the updated list first, so swapping the loops on only
 * one side would put data in the wrong list.
 */
using BranoVex.Network.Buffer;

namespace Calleza.Packets
{
	public class SM_EATER_SPLIT : BranoVex.Network.Packets.Packet
	{
		public int FrameNumber;
		public EaterData[] updatedEaters;
		public EaterData[] newEaters;

		public SM_EATER_SPLIT()
		{
		}

		protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf)
		{
			FrameNumber = protocol.ReadInt(buffer);
			// This is the count of updated eaters. The second count is reached only after every
			// updated entry has been skipped past.
			updatedEaters = new EaterData[buffer.getShort()];
			for (int i = 0; i < updatedEaters.Length; ++i)
			{
				int size = protocol.ReadShort(buffer);
				var pos = buffer.Position;
				updatedEaters[i] = (EaterData)pf.CreatePacket(buffer, null);
				buffer.position(pos+size);
			}
			// The newEaters count starts right at the framed end of the last updated entry.
			newEaters = new EaterData[buffer.getShort()];
			for (int i = 0; i < newEaters.Length; ++i)
			{
				int size = protocol.ReadShort(buffer);
				var pos = buffer.Position;
				newEaters[i] = (EaterData)pf.CreatePacket(buffer, null);
				buffer.position(pos+size);
			}
		}

		protected override void WritePacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf)
		{
			protocol.WriteInt(buffer, FrameNumber);
			// Both arrays must be non-null; an empty one writes a zero count and no entries.
			protocol.WriteShort(buffer, updatedEaters.Length);
			for (int i = 0; i < updatedEaters.Length; ++i)
			{
				int lengthPosition = buffer.Position;
				protocol.WriteShort(buffer, 0);
				int bodyStart = buffer.Position;
				// The id that the factory maps to this entry's type is set before the body is
				// written.
				updatedEaters[i].SetPacketId(pf.GetPacketId(updatedEaters[i]));
				updatedEaters[i].WritePacketBody(protocol, buffer, pf);
				int endPosition = buffer.Position;
				buffer.position(lengthPosition);
				protocol.WriteShort(buffer, endPosition - bodyStart);
				buffer.position(endPosition);
			}
			protocol.WriteShort(buffer, newEaters.Length);
			for (int i = 0; i < newEaters.Length; ++i)
			{
				int lengthPosition = buffer.Position;
				protocol.WriteShort(buffer, 0);
				int bodyStart = buffer.Position;
				newEaters[i].SetPacketId(pf.GetPacketId(newEaters[i]));
				newEaters[i].WritePacketBody(protocol, buffer, pf);
				int endPosition = buffer.Position;
				buffer.position(lengthPosition);
				// The patched length is endPosition minus bodyStart, so it counts only the body
				// and not its own prefix.
				protocol.WriteShort(buffer, endPosition - bodyStart);
				buffer.position(endPosition);
			}
		}
	}
}
