/*
 * Extends CM_PLAY with a long friend id. Each override handles its own field first and then defers
 * to the parent, so the wire order is friendToJoinId, then the three CM_PLAY bools, then MSPacket
 * data.
 */
using UnityEngine;
using BranoVex.Network.Packets;
using BranoVex.Network.Buffer;
using BranoVex.Network;


namespace Calleza.Packets {
public class CM_PLAY_WITH_FRIEND : CM_PLAY {
		
		
        public long friendToJoinId; 
		
				protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) { 
            friendToJoinId = protocol.ReadLong(buffer);
            base.ReadPacketData(protocol, buffer, pf);
        }
		
		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) { 
            protocol.WriteLong( buffer , friendToJoinId); 
            base.WritePacketData(protocol, buffer, pf);
        }
	}
	

}
