/*
 * Sends a batch of spawned FoodData with no frame number, only a short count followed by
 * length-prefixed entries.
 */
using BranoVex.Network.Buffer;

namespace Calleza.Packets
{
	public class SM_SPAWN_FOOD : BranoVex.Network.Packets.Packet
	{
		public FoodData[] SpawnedFood;

		public SM_SPAWN_FOOD()
		{
		}

		protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf)
		{
			// Reading starts directly at the count, because no frame number comes before it.
			SpawnedFood = new FoodData[buffer.getShort()];
			for (int i = 0; i < SpawnedFood.Length; ++i)
			{
				int size = protocol.ReadShort(buffer);
				var pos = buffer.Position;
				SpawnedFood[i] = (FoodData)pf.CreatePacket(buffer, null);
				// The length prefix decides where the next food entry begins, not how far
				// CreatePacket read.
				buffer.position(pos+size);
			}
		}

		protected override void WritePacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf)
		{
			// SpawnedFood must be non-null before writing.
			protocol.WriteShort(buffer, SpawnedFood.Length);
			for (int i = 0; i < SpawnedFood.Length; ++i)
			{
				var sizePos = buffer.Position;
				protocol.WriteShort(buffer, 0);
				var start = buffer.Position;
				SpawnedFood[i].SetPacketId(pf.GetPacketId(SpawnedFood[i]));
				SpawnedFood[i].WritePacketBody(protocol, buffer, pf);
				var end = buffer.Position;
				buffer.position(sizePos);
				// end - start measures only the body bytes and excludes the two-byte prefix that
				// this value overwrites.
				protocol.WriteShort(buffer, end - start);
				buffer.position(end);
			}
		}

	}
}
