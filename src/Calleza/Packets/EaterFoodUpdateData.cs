/*
 * Pairs an eater id with a food count, both shorts, with no base call. EaterMovementUpdateData and
 * EaterData extend it and call it last, so these two shorts sit at the end of their data.
 */
using UnityEngine;
using BranoVex.Network.Packets;
using BranoVex.Network.Buffer;
using BranoVex.Network;


namespace Calleza.Packets {
public class EaterFoodUpdateData : Packet {
		
		
        public short EaterId; 
        public short FoodCount; 
		
				protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) { 
            EaterId = protocol.ReadShort(buffer);
            FoodCount = protocol.ReadShort(buffer);
        }
		
		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) { 
            protocol.WriteShort( buffer , EaterId); 
            protocol.WriteShort( buffer , FoodCount); 
        }
	}
	

}
