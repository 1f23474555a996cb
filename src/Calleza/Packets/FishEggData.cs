/*
 * Describes one fish egg: the owning eater id, the egg id, three nested Vector2 packets (start,
 * end, velocity), a float radius and a FishEggType. Each vector has a short byte-length prefix
 * that the writer back-fills and the reader uses to skip to the next field. The type is written as
 * one byte but read back through ReadEnum. Neither override calls a base method.
 */
using UnityEngine;
using BranoVex.Network.Packets;
using BranoVex.Network.Buffer;
using BranoVex.Network;

using Calleza.Enums;

namespace Calleza.Packets {
public class FishEggData : Packet {
		
		
        public short EaterId; 
        public short FishEggId; 
        public Vector2 StartPosition; 
        public Vector2 EndPosition; 
        public Vector2 Velocity; 
        public float radius; 
        public FishEggType type; 
		
				protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) { 
            EaterId = protocol.ReadShort(buffer);
            FishEggId = protocol.ReadShort(buffer);
            // Per vector: read the length, save the position, build the object with the factory,
            // then jump to position plus length. A length of 8 at position 12 resumes at 20,
            // whatever the factory consumed.
            int StartPositionLength = protocol.ReadShort(buffer);
            int StartPositionPosition = buffer.Position;
            StartPosition = (Vector2)pf.CreatePacket(buffer);
            buffer.position(StartPositionPosition + StartPositionLength);
            int EndPositionLength = protocol.ReadShort(buffer);
            int EndPositionPosition = buffer.Position;
            EndPosition = (Vector2)pf.CreatePacket(buffer);
            buffer.position(EndPositionPosition + EndPositionLength);
            int VelocityLength = protocol.ReadShort(buffer);
            int VelocityPosition = buffer.Position;
            Velocity = (Vector2)pf.CreatePacket(buffer);
            buffer.position(VelocityPosition + VelocityLength);
            radius = protocol.ReadFloat(buffer);
            type = (FishEggType)protocol.ReadEnum(buffer, typeof(FishEggType));
        }
		
		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) { 
            protocol.WriteShort( buffer , EaterId); 
            protocol.WriteShort( buffer , FishEggId); 
            // Reserve a zero short, write the vector body, then seek back, store end minus start,
            // and seek forward to the end again. Without that forward seek, the next write would
            // overwrite the body just written.
            int lengthPosition = buffer.Position;
            protocol.WriteShort(buffer, 0); 
            int bodyStart = buffer.Position;
            StartPosition.SetPacketId(pf.GetPacketId(StartPosition));
            StartPosition.WritePacketBody(protocol, buffer, pf);
            int endPosition = buffer.Position;
            buffer.position(lengthPosition);
            protocol.WriteShort(buffer, endPosition - bodyStart);
            buffer.position(endPosition);
            lengthPosition = buffer.Position;
            protocol.WriteShort(buffer, 0); 
            bodyStart = buffer.Position;
            EndPosition.SetPacketId(pf.GetPacketId(EndPosition));
            EndPosition.WritePacketBody(protocol, buffer, pf);
            endPosition = buffer.Position;
            buffer.position(lengthPosition);
            protocol.WriteShort(buffer, endPosition - bodyStart);
            buffer.position(endPosition);
            lengthPosition = buffer.Position;
            protocol.WriteShort(buffer, 0); 
            bodyStart = buffer.Position;
            Velocity.SetPacketId(pf.GetPacketId(Velocity));
            Velocity.WritePacketBody(protocol, buffer, pf);
            endPosition = buffer.Position;
            buffer.position(lengthPosition);
            protocol.WriteShort(buffer, endPosition - bodyStart);
            buffer.position(endPosition);
            protocol.WriteFloat( buffer , radius); 
            // type is cast to byte before writing, so underlying values outside 0 to 255 do not
            // round-trip.
            protocol.WriteByte( buffer , (byte) type); 
        }
	}
	

}
