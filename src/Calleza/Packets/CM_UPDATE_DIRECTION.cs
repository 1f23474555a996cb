/*
 * Sends an int frame number and a direction, with the direction as a nested packet object behind a
 * short length prefix. The writer reserves the prefix, writes the body and then patches in its
 * byte count. The reader uses that count to land just after the body before MSPacket reads.
 */
using UnityEngine;
using BranoVex.Network.Packets;
using BranoVex.Network.Buffer;
using BranoVex.Network;


namespace Calleza.Packets {
public class CM_UPDATE_DIRECTION : MSPacket {
		
		
        public int CurrentFrame; 
        public Vector2 Direction; 
		
				protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) { 
            CurrentFrame = protocol.ReadInt(buffer);
            int DirectionLength = protocol.ReadShort(buffer);
            int DirectionPosition = buffer.Position;
            // The position is then forced to start plus length. Any bytes the factory leaves
            // unread are skipped, so the base read starts in the right place.
            Direction = (Vector2)pf.CreatePacket(buffer);
            buffer.position(DirectionPosition + DirectionLength);
            base.ReadPacketData(protocol, buffer, pf);
        }
		
		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) { 
            protocol.WriteInt( buffer , CurrentFrame); 
            int lengthPosition = buffer.Position;
            protocol.WriteShort(buffer, 0); 
            int bodyStart = buffer.Position;
            Direction.SetPacketId(pf.GetPacketId(Direction));
            Direction.WritePacketBody(protocol, buffer, pf);
            int endPosition = buffer.Position;
            buffer.position(lengthPosition);
            protocol.WriteShort(buffer, endPosition - bodyStart);
            buffer.position(endPosition);
            base.WritePacketData(protocol, buffer, pf);
        }
	}
	

}
