// Stand-in for the game's auth and master server: writes frames with the packets' real nested lengths.
// A frame is an int16 length counting itself, then the packet id (uint16) and body. The game's packet classes write a
// nested packet as WriteShort(0), pf.GetPacketId(nested), nested.WritePacketBody(...), and the client reads that short
// as the nested packet's length (id + body). Handed to WritePacketBody as both the protocol and the factory, this codec
// remembers where the last 0 short went; when GetPacketId is then asked for the packet written right after it, it
// writes that packet once into a scratch buffer to measure it and patches the short.
using System;
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Crypto;
using BranoVex.Network.Packets;

namespace LocalServer
{
	public class NestedLengthCodec : DefaultProtocol, IProtocol, IPacketFactory
	{
		private const int MaxFrame = 16384;

		private readonly IPacketFactory factory;
		private ByteBuffer zeroBuffer;
		private int zeroAt;

		public NestedLengthCodec(IPacketFactory factory) : base(PacketIdType.SHORT)
		{
			this.factory = factory;
		}

		public byte[] Frame(Packet packet)
		{
			ByteBuffer buffer = ByteBuffer.allocate(MaxFrame);
			buffer.position(2);
			packet.SetPacketId(factory.GetPacketId(packet));
			packet.WritePacketBody(this, buffer, this);
			int length = buffer.Position;
			buffer.position(0);
			base.WriteShort(buffer, length);
			byte[] frame = new byte[length];
			Array.Copy(buffer.array(), frame, length);
			return frame;
		}

		public new void WriteShort(ByteBuffer buffer, int value)
		{
			zeroBuffer = value == 0 ? buffer : null;
			zeroAt = buffer.Position;
			base.WriteShort(buffer, value);
		}

		public Packet CreatePacket(ByteBuffer readBuffer, CryptContext cryptContext = null)
		{
			return factory.CreatePacket(readBuffer, cryptContext);
		}

		public PacketId GetPacketId(Packet packet)
		{
			ByteBuffer lengthBuffer = zeroBuffer;
			int lengthAt = zeroAt;
			zeroBuffer = null;
			PacketId id = factory.GetPacketId(packet);
			if (lengthBuffer != null && lengthBuffer.Position == lengthAt + 2)
			{
				packet.SetPacketId(id);
				ByteBuffer scratch = ByteBuffer.allocate(lengthBuffer.Capacity);
				packet.WritePacketBody(this, scratch, this);
				int end = lengthBuffer.Position;
				lengthBuffer.position(lengthAt);
				base.WriteShort(lengthBuffer, scratch.Position);
				lengthBuffer.position(end);
			}
			return id;
		}
	}
}
