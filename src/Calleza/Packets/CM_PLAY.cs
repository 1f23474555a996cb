/*
 * Carries three boolean play options, serialized in the fixed order freshWorld, isJoystick,
 * alwaysMove, ahead of the MSPacket base data.
 */
using UnityEngine;
using BranoVex.Network.Packets;
using BranoVex.Network.Buffer;
using BranoVex.Network;


namespace Calleza.Packets {
public class CM_PLAY : MSPacket {
		
		
        public bool freshWorld; 
        public bool isJoystick; 
        public bool alwaysMove; 
		
				/// <summary>
				/// These reads must stay in step with WritePacketData. CM_PLAY_WITH_FRIEND reads
				/// its own long first and then calls this method, so in that message these bools
				/// follow the friend id.
				/// </summary>
				protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) { 
            freshWorld = protocol.ReadBool(buffer);
            isJoystick = protocol.ReadBool(buffer);
            alwaysMove = protocol.ReadBool(buffer);
            base.ReadPacketData(protocol, buffer, pf);
        }
		
		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) { 
            protocol.WriteBool( buffer , freshWorld); 
            protocol.WriteBool( buffer , isJoystick); 
            protocol.WriteBool( buffer , alwaysMove); 
            base.WritePacketData(protocol, buffer, pf);
        }
	}
	

}
