/*
 * Extends WorldLeaderboardEntry with fourteen more fields of mixed widths: signed bytes, shorts,
 * ints, a bool and a float. Its own fields are read and written first, in declaration order, and
 * the leaderboard base part follows them.
 */
using UnityEngine;
using BranoVex.Network.Packets;
using BranoVex.Network.Buffer;
using BranoVex.Network;


namespace Calleza.Packets {
public class DeathMatchEndEntry : WorldLeaderboardEntry {
		
		
        public sbyte fishType; 
        public sbyte fishSkinId; 
        public sbyte fishLvl; 
        public short deaths; 
        public int foodCount; 
        public sbyte killStreak; 
        public short trophiesGain; 
        public int trophies; 
        public bool isBot; 
        public int expGain; 
        public float expBarPer; 
        public sbyte hightestEvolution; 
        public sbyte mostEatenFish; 
        public sbyte nemesisFish; 
		
				/// <summary>
				/// Widths vary field by field, so each read must use the same width as the matching
				/// write. Reading an int where a short was written would shift every later field.
				/// </summary>
				protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) { 
            fishType = protocol.ReadSByte(buffer);
            fishSkinId = protocol.ReadSByte(buffer);
            fishLvl = protocol.ReadSByte(buffer);
            deaths = protocol.ReadShort(buffer);
            foodCount = protocol.ReadInt(buffer);
            killStreak = protocol.ReadSByte(buffer);
            // trophiesGain travels as a short while trophies is an int, so a gain must fit in
            // -32768 to 32767.
            trophiesGain = protocol.ReadShort(buffer);
            trophies = protocol.ReadInt(buffer);
            isBot = protocol.ReadBool(buffer);
            expGain = protocol.ReadInt(buffer);
            expBarPer = protocol.ReadFloat(buffer);
            hightestEvolution = protocol.ReadSByte(buffer);
            mostEatenFish = protocol.ReadSByte(buffer);
            nemesisFish = protocol.ReadSByte(buffer);
            // Calling the base last places the WorldLeaderboardEntry fields after this class's
            // fields on the wire, not before them.
            base.ReadPacketData(protocol, buffer, pf);
        }
		
		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf) { 
            protocol.WriteSByte( buffer , fishType); 
            protocol.WriteSByte( buffer , fishSkinId); 
            protocol.WriteSByte( buffer , fishLvl); 
            protocol.WriteShort( buffer , deaths); 
            protocol.WriteInt( buffer , foodCount); 
            protocol.WriteSByte( buffer , killStreak); 
            protocol.WriteShort( buffer , trophiesGain); 
            protocol.WriteInt( buffer , trophies); 
            protocol.WriteBool( buffer , isBot); 
            protocol.WriteInt( buffer , expGain); 
            protocol.WriteFloat( buffer , expBarPer); 
            protocol.WriteSByte( buffer , hightestEvolution); 
            protocol.WriteSByte( buffer , mostEatenFish); 
            protocol.WriteSByte( buffer , nemesisFish); 
            base.WritePacketData(protocol, buffer, pf);
        }
	}
	

}
