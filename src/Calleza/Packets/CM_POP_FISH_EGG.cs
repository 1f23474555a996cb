/*
 * Carries one int frame number ahead of the MSPacket base data, with reading and writing mirroring
 * each other.
 */
using UnityEngine;
using BranoVex.Network.Packets;
using BranoVex.Network.Buffer;
using BranoVex.Network;


namespace Calleza.Packets {
public class CM_POP_FISH_EGG : MSPacket {
		
		
        /// <summary>
        /// Sent as a plain int with no conversion, so any int value round-trips unchanged.
        /// </summary>
        public int Frame; 
		
				protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) { 
            Frame = protocol.ReadInt(buffer);
            base.ReadPacketData(protocol, buffer, pf);
        }
		
		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) { 
            protocol.WriteInt( buffer , Frame); 
            base.WritePacketData(protocol, buffer, pf);
        }
	}
	

}
