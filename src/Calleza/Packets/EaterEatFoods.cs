/*
 * Lists the food ids one eater consumed: the eater id, then a short count, then that many short
 * ids.
 */
using UnityEngine;
using BranoVex.Network.Packets;
using BranoVex.Network.Buffer;
using BranoVex.Network;


namespace Calleza.Packets {
public class EaterEatFoods : Packet {
		
		
        public short eaterId; 
        public short[] foodIds; 
		
				protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) { 
            eaterId = protocol.ReadShort(buffer);
            // The count is read by getShort on the buffer itself, not through the protocol. A
            // count of zero yields an empty array and no further reads.
            foodIds = new short[buffer.getShort()];
            for (int i = 0 ; i < foodIds.Length ; i++) {
                foodIds[i] = protocol.ReadShort(buffer);
            }
        }
		
		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) { 
            protocol.WriteShort( buffer , eaterId); 
                            // foodIds must not be null, since its Length is taken directly. Its
                            // length must also fit in a short.
                            protocol.WriteShort( buffer , foodIds.Length); 
                for (int i = 0 ; i < foodIds.Length ; i++) {
                    protocol.WriteShort( buffer , foodIds[i]); 
                }
        }
	}
	

}
