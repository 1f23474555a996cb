/*
 * Lists the ids an eater consumed: the eater id as a short, then a short element count followed by
 * one short per entry in eaten.
 */
using UnityEngine;
using BranoVex.Network.Packets;
using BranoVex.Network.Buffer;
using BranoVex.Network;


namespace Calleza.Packets {
public class EaterEats : Packet {
		
		
        public short eaterId; 
        public short[] eaten; 
		
				protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) { 
            eaterId = protocol.ReadShort(buffer);
            // The array is sized from a count taken with buffer.getShort, and each element is read
            // through the protocol. An empty list is just a zero count.
            eaten = new short[buffer.getShort()];
            for (int i = 0 ; i < eaten.Length ; i++) {
                eaten[i] = protocol.ReadShort(buffer);
            }
        }
		
		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) { 
            protocol.WriteShort( buffer , eaterId); 
                            // eaten must be non-null when writing, and its length has to fit in a
                            // short for the count to be correct.
                            protocol.WriteShort( buffer , eaten.Length); 
                for (int i = 0 ; i < eaten.Length ; i++) {
                    protocol.WriteShort( buffer , eaten[i]); 
                }
        }
	}
	

}
