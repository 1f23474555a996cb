/*
 * Reports one eater consuming another as three shorts (eater id, eaten id, newPrimaryEaterId),
 * read and written in that order with no base call.
 */
using UnityEngine;
using BranoVex.Network.Packets;
using BranoVex.Network.Buffer;
using BranoVex.Network;


namespace Calleza.Packets {
public class EaterEatEater : Packet {
		
		
        public short eaterId; 
        public short eatenId; 
        public short newPrimaryEaterId; 
		
				/// <summary>
				/// All three fields share one width, so a reordering on either side would not fail.
				/// It would silently hand the wrong id to each field.
				/// </summary>
				protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) { 
            eaterId = protocol.ReadShort(buffer);
            eatenId = protocol.ReadShort(buffer);
            newPrimaryEaterId = protocol.ReadShort(buffer);
        }
		
		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) { 
            protocol.WriteShort( buffer , eaterId); 
            protocol.WriteShort( buffer , eatenId); 
            protocol.WriteShort( buffer , newPrimaryEaterId); 
        }
	}
	

}
