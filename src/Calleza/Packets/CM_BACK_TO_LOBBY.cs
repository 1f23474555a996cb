/*
 * A client message with no fields of its own. Both ReadPacketData and WritePacketData only pass
 * through to MSPacket, so every byte of its body comes from the base.
 */
using UnityEngine;
using BranoVex.Network.Packets;
using BranoVex.Network.Buffer;
using BranoVex.Network;


namespace Calleza.Packets {
public class CM_BACK_TO_LOBBY : MSPacket {
		
		
		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) { 
            base.ReadPacketData(protocol, buffer, pf);
        }
		
		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) { 
            base.WritePacketData(protocol, buffer, pf);
        }
	}
	

}
