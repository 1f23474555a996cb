/*
 * Sends the fish eggs spawned in one frame, using the same layout as the coin packet: frame
 * number, short count, then length-prefixed FishEggData entries.
 */
using BranoVex.Network.Buffer;

namespace Calleza.Packets
{
	public class SM_SPAWN_FISH_EGG : BranoVex.Network.Packets.Packet
	{
		public int FrameNumber;
		public FishEggData[] spawnedFishEggs;

		public SM_SPAWN_FISH_EGG()
		{
		}

		protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf)
		{
			FrameNumber = protocol.ReadInt(buffer);
			// An empty list arrives as a zero count and leaves an empty array.
			spawnedFishEggs = new FishEggData[buffer.getShort()];
			for (int i = 0; i < spawnedFishEggs.Length; ++i)
			{
				int size = protocol.ReadShort(buffer);
				var pos = buffer.Position;
				spawnedFishEggs[i] = (FishEggData)pf.CreatePacket(buffer, null);
				// The reader resumes at the framed end of the entry so that the next egg's prefix
				// is read at the right offset.
				buffer.position(pos+size);
			}
		}

		protected override void WritePacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf)
		{
			protocol.WriteInt(buffer, FrameNumber);
			// spawnedFishEggs must be non-null, as must each of its elements.
			protocol.WriteShort(buffer, spawnedFishEggs.Length);
			for (int i = 0; i < spawnedFishEggs.Length; ++i)
			{
				var sizePos = buffer.Position;
				protocol.WriteShort(buffer, 0);
				var startPos = buffer.Position;
				spawnedFishEggs[i].SetPacketId(pf.GetPacketId(spawnedFishEggs[i]));
				spawnedFishEggs[i].WritePacketBody(protocol, buffer, pf);
				var endPos = buffer.Position;
				// The writer goes back to overwrite the zero prefix with the body length and then
				// returns to endPos to continue.
				buffer.position(sizePos);
				protocol.WriteShort(buffer, endPos - startPos);
				buffer.position(endPos);
			}
		}
	}
}
