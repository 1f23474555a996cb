/*
 * Full description of an eater: owner id, name, fish id, a god-mode frame, a list of
 * AbnormalStateType values, skin and evolution. Everything EaterMovementUpdateData and its base
 * carry comes after these. Besides the name string, the count-prefixed state list is the only part
 * of variable length.
 */
using UnityEngine;
using BranoVex.Network.Packets;
using BranoVex.Network.Buffer;
using BranoVex.Network;

using Calleza.Enums;

namespace Calleza.Packets {
public class EaterData : EaterMovementUpdateData {
		
		
        public long OwnerId; 
        public string Name; 
        public sbyte FishId; 
        public int GodModeTillFrame; 
        public AbnormalStateType[] state; 
        public sbyte skinId; 
        public sbyte evolution; 
		
				protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) { 
            OwnerId = protocol.ReadLong(buffer);
            Name = protocol.ReadString(buffer);
            FishId = protocol.ReadSByte(buffer);
            GodModeTillFrame = protocol.ReadInt(buffer);
            // The element count is read straight from the buffer with getShort, then each element
            // goes through ReadEnum. A count of zero gives an empty array and no element reads.
            state = new AbnormalStateType[buffer.getShort()];
            for (int i = 0 ; i < state.Length ; i++) {
                state[i] = (AbnormalStateType)protocol.ReadEnum(buffer, typeof(AbnormalStateType));
            }
            skinId = protocol.ReadSByte(buffer);
            evolution = protocol.ReadSByte(buffer);
            base.ReadPacketData(protocol, buffer, pf);
        }
		
		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) { 
            protocol.WriteLong( buffer , OwnerId); 
            protocol.WriteString( buffer , Name); 
            protocol.WriteSByte( buffer , FishId); 
            protocol.WriteInt( buffer , GodModeTillFrame); 
                            // state must be non-null, since its Length is read directly. Each
                            // element is written as a single byte after the count.
                            protocol.WriteShort( buffer , state.Length); 
                for (int i = 0 ; i < state.Length ; i++) {
                    protocol.WriteByte( buffer , (byte) state[i]); 
                }
            protocol.WriteSByte( buffer , skinId); 
            protocol.WriteSByte( buffer , evolution); 
            base.WritePacketData(protocol, buffer, pf);
        }
	}
	

}
