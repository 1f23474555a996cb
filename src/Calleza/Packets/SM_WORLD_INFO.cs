/*
 * Serializes the full world state as one packet: the current frame, one world data packet, one
 * settings data packet, the player id, arrays of eaters, seaweeds, fish eggs and coins, and
 * several scalar values. Nested packets, single or in arrays, share one framing: a short body
 * length followed by the body. On read the factory parses that body; on write the element writes
 * it itself. ReadPacketData and WritePacketData must follow the same order, including the long
 * FrameStartTimeMs and short targetEaterId that sit between the fish egg and coin arrays.
 */
using BranoVex.Network;
using UnityEngine;
using BranoVex.Network.Packets;
using BranoVex.Network.Buffer;


namespace  Calleza.Packets {
	public class
		SM_WORLD_INFO : BranoVex.Network.Packets.Packet {
			public int CurrentFrame;
			public WorldData WorldData;
			public SettingsData SettingsData;
			public long PlayerId;
			public EaterData[] Eaters;
			public SeaWeedData[] SeaWeeds;
			public FishEggData[] FishEggs;
			public long FrameStartTimeMs;
			public short targetEaterId;
			public CoinData[] Coins;
			public int GameOverFrame;
			public int ResumeCostCoins;
			public
			SM_WORLD_INFO(
				)
			{
			}

			/// <summary>
			/// Reads fields in write order. Each framed element ends by seeking to the position
			/// computed from its length, so a nested parser that reads fewer or more bytes still
			/// leaves the buffer at the next field.
			/// </summary>
			protected override void
				ReadPacketData(
					IProtocol protocol,
					ByteBuffer buffer,
					IPacketFactory pf
				)
			{
				CurrentFrame = protocol.ReadInt(buffer);
				// WorldData is a single framed packet with no count in front, so exactly one body
				// is read here. SettingsData follows it the same way.
				int WorldDataLength = protocol.ReadShort(buffer);
				int newWorldDataPosition = buffer.Position + WorldDataLength; 
				WorldData = (WorldData) pf.CreatePacket(buffer, null);
				buffer.position(newWorldDataPosition);			
				int SettingsDataLength = protocol.ReadShort(buffer);
				int newSettingsDataPosition = buffer.Position + SettingsDataLength; 
				SettingsData = (SettingsData) pf.CreatePacket(buffer, null);
				buffer.position(newSettingsDataPosition);			
				// PlayerId is a long, read between the settings packet and the eater array.
				PlayerId = protocol.ReadLong(buffer);
				Eaters = new EaterData[buffer.getShort()];
				for (int i = 0; i < Eaters.Length; i ++)
				{
					int packetLength = protocol.ReadShort(buffer);
					int newPosition = buffer.Position + packetLength; 
					Eaters[i] = (EaterData) pf.CreatePacket(buffer, null);
					buffer.position(newPosition);			
				}
				SeaWeeds = new SeaWeedData[buffer.getShort()];
				for (int i = 0; i < SeaWeeds.Length; i ++)
				{
					int packetLength = protocol.ReadShort(buffer);
					int newPosition = buffer.Position + packetLength; 
					SeaWeeds[i] = (SeaWeedData) pf.CreatePacket(buffer, null);
					buffer.position(newPosition);			
				}
				FishEggs = new FishEggData[buffer.getShort()];
				for (int i = 0; i < FishEggs.Length; i ++)
				{
					int packetLength = protocol.ReadShort(buffer);
					int newPosition = buffer.Position + packetLength; 
					FishEggs[i] = (FishEggData) pf.CreatePacket(buffer, null);
					buffer.position(newPosition);			
				}
				// The time and target id are plain values between two framed arrays. They must be
				// read after FishEggs and before the coin count.
				FrameStartTimeMs = protocol.ReadLong(buffer);
				targetEaterId = protocol.ReadShort(buffer);
				Coins = new CoinData[buffer.getShort()];
				for (int i = 0; i < Coins.Length; i ++)
				{
					int packetLength = protocol.ReadShort(buffer);
					int newPosition = buffer.Position + packetLength; 
					Coins[i] = (CoinData) pf.CreatePacket(buffer, null);
					buffer.position(newPosition);			
				}
				GameOverFrame = protocol.ReadInt(buffer);
				ResumeCostCoins = protocol.ReadInt(buffer);
			}

			/// <summary>
			/// WorldData, SettingsData and all four arrays must be non-null, since their methods or
			/// Length are used without checks. The lengthPosition, bodyStart and endPosition locals
			/// are declared once and reused by every framed section, and each section sets all
			/// three before use.
			/// </summary>
			protected override void
				WritePacketData(
					IProtocol protocol,
					ByteBuffer buffer,
					IPacketFactory pf
				)
			{
				protocol.WriteInt(buffer, CurrentFrame);
				int lengthPosition = buffer.Position;
				// Placeholder for the WorldData body length. After the body is written, the
				// position returns here and endPosition - bodyStart is written, for example 30 for
				// a body spanning 10 to 40. The position then moves back to the end.
				protocol.WriteShort(buffer, 0); // null packet length, need to overwrite later
				int bodyStart = buffer.Position;
				WorldData.SetPacketId(pf.GetPacketId(WorldData));
				WorldData.WritePacketBody(protocol, buffer, pf);
				int endPosition = buffer.Position;
				buffer.position(lengthPosition);
				protocol.WriteShort(buffer, endPosition - bodyStart);
				buffer.position(endPosition);
				lengthPosition = buffer.Position;
				protocol.WriteShort(buffer, 0); // null packet length, need to overwrite later
				bodyStart = buffer.Position;
				SettingsData.SetPacketId(pf.GetPacketId(SettingsData));
				SettingsData.WritePacketBody(protocol, buffer, pf);
				endPosition = buffer.Position;
				buffer.position(lengthPosition);
				protocol.WriteShort(buffer, endPosition - bodyStart);
				buffer.position(endPosition);
				// PlayerId goes out as a long, where the reader expects it.
				protocol.WriteLong(buffer, PlayerId);
				protocol.WriteShort(buffer, Eaters.Length);
				for (int i = 0; i < Eaters.Length; i ++)
				{
					lengthPosition = buffer.Position;
					protocol.WriteShort(buffer, 0); // null packet length, need to overwrite later
					bodyStart = buffer.Position;
					Eaters[i].SetPacketId(pf.GetPacketId(Eaters[i]));
					Eaters[i].WritePacketBody(protocol, buffer, pf);
					endPosition = buffer.Position;
					buffer.position(lengthPosition);
					protocol.WriteShort(buffer, endPosition - bodyStart);
					buffer.position(endPosition);
				}
				protocol.WriteShort(buffer, SeaWeeds.Length);
				for (int i = 0; i < SeaWeeds.Length; i ++)
				{
					lengthPosition = buffer.Position;
					protocol.WriteShort(buffer, 0); // null packet length, need to overwrite later
					bodyStart = buffer.Position;
					SeaWeeds[i].SetPacketId(pf.GetPacketId(SeaWeeds[i]));
					SeaWeeds[i].WritePacketBody(protocol, buffer, pf);
					endPosition = buffer.Position;
					buffer.position(lengthPosition);
					protocol.WriteShort(buffer, endPosition - bodyStart);
					buffer.position(endPosition);
				}
				protocol.WriteShort(buffer, FishEggs.Length);
				for (int i = 0; i < FishEggs.Length; i ++)
				{
					lengthPosition = buffer.Position;
					protocol.WriteShort(buffer, 0); // null packet length, need to overwrite later
					bodyStart = buffer.Position;
					FishEggs[i].SetPacketId(pf.GetPacketId(FishEggs[i]));
					FishEggs[i].WritePacketBody(protocol, buffer, pf);
					endPosition = buffer.Position;
					buffer.position(lengthPosition);
					protocol.WriteShort(buffer, endPosition - bodyStart);
					buffer.position(endPosition);
				}
				protocol.WriteLong(buffer, FrameStartTimeMs);
				// targetEaterId is written as a short between the frame start time and the coin
				// count.
				protocol.WriteShort(buffer, targetEaterId);
				protocol.WriteShort(buffer, Coins.Length);
				for (int i = 0; i < Coins.Length; i ++)
				{
					lengthPosition = buffer.Position;
					protocol.WriteShort(buffer, 0); // null packet length, need to overwrite later
					bodyStart = buffer.Position;
					Coins[i].SetPacketId(pf.GetPacketId(Coins[i]));
					Coins[i].WritePacketBody(protocol, buffer, pf);
					endPosition = buffer.Position;
					buffer.position(lengthPosition);
					protocol.WriteShort(buffer, endPosition - bodyStart);
					buffer.position(endPosition);
				}
				// GameOverFrame and ResumeCostCoins are the last two ints, in the same order the
				// reader takes them.
				protocol.WriteInt(buffer, GameOverFrame);
				protocol.WriteInt(buffer, ResumeCostCoins);
			}
	}
}
