/*
 * Carries a point as two floats, x then y, followed by the MSPacket base data.
 */
using UnityEngine;
using BranoVex.Network.Packets;
using BranoVex.Network.Buffer;
using BranoVex.Network;


namespace Calleza.Packets {
public class CM_MOVE_TOWARD_POINT : MSPacket {
		
		
        public float x; 
        public float y; 
		
				/// <summary>
				/// Reads x, then y, then the base part, in the same order WritePacketData emits
				/// them; changing the order on one side only would swap or misalign the values.
				/// </summary>
				protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) { 
            x = protocol.ReadFloat(buffer);
            y = protocol.ReadFloat(buffer);
            base.ReadPacketData(protocol, buffer, pf);
        }
		
		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) { 
            protocol.WriteFloat( buffer , x); 
            protocol.WriteFloat( buffer , y); 
            base.WritePacketData(protocol, buffer, pf);
        }
	}
	

}
