using System;
using System.Collections.Generic;
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Crypto;
using BranoVex.Network.Packets;

namespace EatMe.Tests.Network
{
	// Frames as the server writes them: int16 frame length counting itself, uint16 packet id, body, with each nested
	// packet's int16 length filled in (the packets' own writers leave it 0, as the client sends it).
	static class Wire
	{
		public static byte[] Frame(Packet packet, IProtocol protocol, IPacketFactory factory)
		{
			var buffer = ByteBuffer.allocate(16384);
			var nested = new NestedLengths(factory, buffer);
			buffer.position(2);
			packet.SetPacketId(factory.GetPacketId(packet));
			packet.WritePacketBody(protocol, buffer, nested);
			int end = buffer.Position;
			nested.Patch(protocol, end);
			buffer.position(0);
			protocol.WriteShort(buffer, end);
			var bytes = new byte[end];
			Array.Copy(buffer.array(), bytes, end);
			return bytes;
		}

		public static byte[] Concat(params byte[][] parts)
		{
			var all = new List<byte>();
			foreach (var part in parts)
			{
				all.AddRange(part);
			}
			return all.ToArray();
		}

		// A nested packet is always written as WriteShort(buffer, 0), pf.GetPacketId(nested), then its id and body; the
		// lengths are patched innermost first by reading each nested packet back.
		class NestedLengths : IPacketFactory
		{
			readonly IPacketFactory factory;
			readonly ByteBuffer buffer;
			readonly List<int> placeholders = new List<int>();

			public NestedLengths(IPacketFactory factory, ByteBuffer buffer)
			{
				this.factory = factory;
				this.buffer = buffer;
			}

			public Packet CreatePacket(ByteBuffer readBuffer, CryptContext cryptContext = null)
			{
				return factory.CreatePacket(readBuffer, cryptContext);
			}

			public PacketId GetPacketId(Packet packet)
			{
				placeholders.Add(buffer.Position - 2);
				return factory.GetPacketId(packet);
			}

			public void Patch(IProtocol protocol, int end)
			{
				for (int i = placeholders.Count - 1; i >= 0; i--)
				{
					int at = placeholders[i];
					buffer.limit(end).position(at + 2);
					var body = buffer.slice();
					factory.CreatePacket(body);
					buffer.position(at);
					protocol.WriteShort(buffer, body.Position);
				}
				buffer.limit(buffer.Capacity);
			}
		}
	}
}
