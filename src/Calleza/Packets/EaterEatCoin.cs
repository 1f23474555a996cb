/*
 * Records that one eater took one coin, as two shorts (eater id, then coin id), with no base call
 * in either direction.
 */
using UnityEngine;
using BranoVex.Network.Packets;
using BranoVex.Network.Buffer;
using BranoVex.Network;


namespace Calleza.Packets {
public class EaterEatCoin : Packet {
		
		
        public short eaterId; 
        public short coinId; 
		
				/// <summary>
				/// The read order must match the write order: both fields are shorts, so a swap
				/// would go undetected and simply exchange the ids.
				/// </summary>
				protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) { 
            eaterId = protocol.ReadShort(buffer);
            coinId = protocol.ReadShort(buffer);
        }
		
		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) { 
            protocol.WriteShort( buffer , eaterId); 
            protocol.WriteShort( buffer , coinId); 
        }
	}
	

}
