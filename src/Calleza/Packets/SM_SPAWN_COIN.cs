/*
 * Sends the coins spawned in one frame: the frame number, a short count, then each CoinData as a
 * length-prefixed sub-packet. The writer fills in each prefix after the body is written, and the
 * reader uses that prefix to realign itself.
 */
using BranoVex.Network.Buffer;

namespace Calleza.Packets
{
	public class SM_SPAWN_COIN : BranoVex.Network.Packets.Packet
	{
		public int FrameNumber;
		public CoinData[] spawnedCoins;

		public SM_SPAWN_COIN()
		{
		}

		protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf)
		{
            FrameNumber = protocol.ReadInt(buffer);
            spawnedCoins = new CoinData[buffer.getShort()];
            for (int i = 0; i < spawnedCoins.Length; ++i)
            {
                int size = protocol.ReadShort(buffer);
                var pos = buffer.Position;
                spawnedCoins[i] = (CoinData)pf.CreatePacket(buffer, null);
                // Jumping to pos + size keeps the cursor aligned for the next coin even if
                // CreatePacket stopped before the framed end.
                buffer.position(pos + size);
            }
		}

		protected override void WritePacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf)
		{
            protocol.WriteInt(buffer, FrameNumber);
            // spawnedCoins must be non-null before writing; an empty array sends only a zero
            // count.
            protocol.WriteShort(buffer, spawnedCoins.Length);
            for (int i = 0; i < spawnedCoins.Length; ++i)
            {
                var sizePos = buffer.Position;
                // Zero is a placeholder that is overwritten at sizePos once end is known. The
                // cursor then returns to end, so the next coin follows directly.
                protocol.WriteShort(buffer, 0);
                var start = buffer.Position;
                spawnedCoins[i].SetPacketId(pf.GetPacketId(spawnedCoins[i]));
                spawnedCoins[i].WritePacketBody(protocol, buffer, pf);
                var end = buffer.Position;
                buffer.position(sizePos);
                protocol.WriteShort(buffer, end - start);
                buffer.position(end);
            }
		}
	}
}
