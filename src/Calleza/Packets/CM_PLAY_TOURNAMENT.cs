/*
 * Carries three boolean options, written as isJoystick, alwaysMove, payWithTicket and then the
 * MSPacket base data.
 */
using UnityEngine;
using BranoVex.Network.Packets;
using BranoVex.Network.Buffer;
using BranoVex.Network;


namespace Calleza.Packets {
public class CM_PLAY_TOURNAMENT : MSPacket {
		
		
        public bool isJoystick; 
        public bool alwaysMove; 
        public bool payWithTicket; 
		
				/// <summary>
				/// The order differs from CM_PLAY, which starts with freshWorld, so the two bodies
				/// are not interchangeable even though both hold three bools; reads and writes here
				/// must keep this class's own order.
				/// </summary>
				protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) { 
            isJoystick = protocol.ReadBool(buffer);
            alwaysMove = protocol.ReadBool(buffer);
            payWithTicket = protocol.ReadBool(buffer);
            base.ReadPacketData(protocol, buffer, pf);
        }
		
		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) { 
            protocol.WriteBool( buffer , isJoystick); 
            protocol.WriteBool( buffer , alwaysMove); 
            protocol.WriteBool( buffer , payWithTicket); 
            base.WritePacketData(protocol, buffer, pf);
        }
	}
	

}
