/*
 * One food item: a short id and a position. The position is a nested Vector2 packet behind a short
 * length prefix, which the writer fills in after the body and the reader uses to skip past it. No
 * base method is called.
 */
using UnityEngine;
using BranoVex.Network.Packets;
using BranoVex.Network.Buffer;
using BranoVex.Network;


namespace Calleza.Packets {
public class FoodData : Packet {
		
		
        public short FoodId; 
        public Vector2 Position; 
		
				protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) { 
            FoodId = protocol.ReadShort(buffer);
            int PositionLength = protocol.ReadShort(buffer);
            int PositionPosition = buffer.Position;
            Position = (Vector2)pf.CreatePacket(buffer);
            // The reader lands at the saved position plus the prefixed length, so the next field
            // starts correctly even if the factory reads less.
            buffer.position(PositionPosition + PositionLength);
        }
		
		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) { 
            protocol.WriteShort( buffer , FoodId); 
            // The zero is a placeholder. Once the body is written, the code seeks back, replaces
            // it with end minus start, and returns to the end.
            int lengthPosition = buffer.Position;
            protocol.WriteShort(buffer, 0); 
            int bodyStart = buffer.Position;
            Position.SetPacketId(pf.GetPacketId(Position));
            Position.WritePacketBody(protocol, buffer, pf);
            int endPosition = buffer.Position;
            buffer.position(lengthPosition);
            protocol.WriteShort(buffer, endPosition - bodyStart);
            buffer.position(endPosition);
        }
	}
	

}
