// Stand-in for the game's auth and master server: writes a packet as a frame, an int16 length counting itself, then
// the packet id (uint16) and body. The game's packet classes write their nested packets' lengths themselves.
using System;
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace LocalServer
{
	public class FrameWriter
	{
		private const int MaxFrame = 16384;

		private readonly IPacketFactory factory;
		private readonly IProtocol protocol = new DefaultProtocol(PacketIdType.SHORT);

		public FrameWriter(IPacketFactory factory)
		{
			this.factory = factory;
		}

		public byte[] Frame(Packet packet)
		{
			ByteBuffer buffer = ByteBuffer.allocate(MaxFrame);
			buffer.position(2);
			packet.SetPacketId(factory.GetPacketId(packet));
			packet.WritePacketBody(protocol, buffer, factory);
			int length = buffer.Position;
			buffer.position(0);
			protocol.WriteShort(buffer, length);
			byte[] frame = new byte[length];
			Array.Copy(buffer.array(), frame, length);
			return frame;
		}
	}
}
