/*
 * Serializes one world frame update to and from a ByteBuffer: an int frame number, thirteen
 * counted arrays and a trailing int score, in a fixed order that ReadPacketData and
 * WritePacketData must keep identical. Ten of the arrays hold nested packets, each framed by a
 * short body length so the reader can seek past it. The other three, the deleted lists, hold bare
 * short values with no framing. Reading asks the packet factory to build each nested element from
 * the buffer and casts it to the slot's type, while writing stamps each element with the id the
 * factory gives it before the element writes its own body. The buffer position is the only state
 * carried between steps, and every seek back to patch a length is followed by a seek forward to
 * the end.
 */
using BranoVex.Network;
using Calleza.Enums;
using UnityEngine;
using BranoVex.Network.Packets;
using BranoVex.Network.Buffer;


namespace  Calleza.Packets {
	public class
		SM_WORLD_FRAME_UPDATE : BranoVex.Network.Packets.Packet {
			/// <summary>
			/// Frame number, the first int on the wire in both directions.
			/// </summary>
			public int Frame;
			public FishEggData[] FishEggUpdateData;
			public EaterMovementUpdateData[] EaterMovementUpdateData;
			public EaterFoodUpdateData[] EaterFoodUpdateData;
			public EaterEatFoods[] foodsEaten;
			public EaterEatFishEgg[] fishEggsEaten;
			public EaterEatEater[] eatersEaten;
			public SeaWeedData[] SpawnedSeaWeed;
			public FoodData[] SpawnedFood;
			/// <summary>
			/// The deleted lists carry only short values, with no per-item length frame, unlike the
			/// packet arrays above them.
			/// </summary>
			public short[] deletedSeaWeeds;
			public short[] deletedFishEggs;
			public CoinData[] CoinUpdateData;
			public EaterEatCoin[] CoinEaten;
			public short[] deletedCoins;
			/// <summary>
			/// score is the last int in the packet, read and written after deletedCoins.
			/// </summary>
			public int score;
			public
			SM_WORLD_FRAME_UPDATE(
				)
			{
			}

			/// <summary>
			/// Rebuilds every field in write order, so a change in order or type on one side shifts
			/// every later read on the other. Each array starts with its element count, so a count
			/// of zero yields an empty array and the loop body never runs.
			/// </summary>
			protected override void
				ReadPacketData(
					IProtocol protocol,
					ByteBuffer buffer,
					IPacketFactory pf
				)
			{
				Frame = protocol.ReadInt(buffer);
				// For each framed element the short length is read first, and the element's end is
				// computed from the position right after it: position 100 and length 12 give 112.
				// Seeking there after CreatePacket puts the buffer at the next element however
				// many bytes the factory consumed.
				FishEggUpdateData = new FishEggData[buffer.getShort()];
				for (int i = 0; i < FishEggUpdateData.Length; i ++)
				{
					int packetLength = protocol.ReadShort(buffer);
					int newPosition = buffer.Position + packetLength; 
					// The explicit cast throws InvalidCastException if the factory returns a
					// packet of another type for this slot.
					FishEggUpdateData[i] = (FishEggData) pf.CreatePacket(buffer, null);
					buffer.position(newPosition);			
				}
				EaterMovementUpdateData = new EaterMovementUpdateData[buffer.getShort()];
				for (int i = 0; i < EaterMovementUpdateData.Length; i ++)
				{
					int packetLength = protocol.ReadShort(buffer);
					int newPosition = buffer.Position + packetLength; 
					EaterMovementUpdateData[i] = (EaterMovementUpdateData) pf.CreatePacket(buffer, null);
					buffer.position(newPosition);			
				}
				EaterFoodUpdateData = new EaterFoodUpdateData[buffer.getShort()];
				for (int i = 0; i < EaterFoodUpdateData.Length; i ++)
				{
					int packetLength = protocol.ReadShort(buffer);
					int newPosition = buffer.Position + packetLength; 
					EaterFoodUpdateData[i] = (EaterFoodUpdateData) pf.CreatePacket(buffer, null);
					buffer.position(newPosition);			
				}
				// The three eat lists use the same framed layout and come right after the eater
				// food updates.
				foodsEaten = new EaterEatFoods[buffer.getShort()];
				for (int i = 0; i < foodsEaten.Length; i ++)
				{
					int packetLength = protocol.ReadShort(buffer);
					int newPosition = buffer.Position + packetLength; 
					foodsEaten[i] = (EaterEatFoods) pf.CreatePacket(buffer, null);
					buffer.position(newPosition);			
				}
				fishEggsEaten = new EaterEatFishEgg[buffer.getShort()];
				for (int i = 0; i < fishEggsEaten.Length; i ++)
				{
					int packetLength = protocol.ReadShort(buffer);
					int newPosition = buffer.Position + packetLength; 
					fishEggsEaten[i] = (EaterEatFishEgg) pf.CreatePacket(buffer, null);
					buffer.position(newPosition);			
				}
				eatersEaten = new EaterEatEater[buffer.getShort()];
				for (int i = 0; i < eatersEaten.Length; i ++)
				{
					int packetLength = protocol.ReadShort(buffer);
					int newPosition = buffer.Position + packetLength; 
					eatersEaten[i] = (EaterEatEater) pf.CreatePacket(buffer, null);
					buffer.position(newPosition);			
				}
				// Spawned seaweed and spawned food follow the eat lists. Their element types come
				// from whatever the factory builds, and only the casts check them.
				SpawnedSeaWeed = new SeaWeedData[buffer.getShort()];
				for (int i = 0; i < SpawnedSeaWeed.Length; i ++)
				{
					int packetLength = protocol.ReadShort(buffer);
					int newPosition = buffer.Position + packetLength; 
					SpawnedSeaWeed[i] = (SeaWeedData) pf.CreatePacket(buffer, null);
					buffer.position(newPosition);			
				}
				SpawnedFood = new FoodData[buffer.getShort()];
				for (int i = 0; i < SpawnedFood.Length; i ++)
				{
					int packetLength = protocol.ReadShort(buffer);
					int newPosition = buffer.Position + packetLength; 
					SpawnedFood[i] = (FoodData) pf.CreatePacket(buffer, null);
					buffer.position(newPosition);			
				}
				// Each deleted entry is a single short read in place, so after the count the
				// buffer must already sit on the first value. There is no length to seek by.
				deletedSeaWeeds = new short[buffer.getShort()];
				for (int i = 0; i < deletedSeaWeeds.Length; i ++)
				{
					deletedSeaWeeds[i] = protocol.ReadShort(buffer);
				}
				deletedFishEggs = new short[buffer.getShort()];
				for (int i = 0; i < deletedFishEggs.Length; i ++)
				{
					deletedFishEggs[i] = protocol.ReadShort(buffer);
				}
				// Coin updates and coins eaten return to the framed layout and come after the two
				// deleted lists.
				CoinUpdateData = new CoinData[buffer.getShort()];
				for (int i = 0; i < CoinUpdateData.Length; i ++)
				{
					int packetLength = protocol.ReadShort(buffer);
					int newPosition = buffer.Position + packetLength; 
					CoinUpdateData[i] = (CoinData) pf.CreatePacket(buffer, null);
					buffer.position(newPosition);			
				}
				CoinEaten = new EaterEatCoin[buffer.getShort()];
				for (int i = 0; i < CoinEaten.Length; i ++)
				{
					int packetLength = protocol.ReadShort(buffer);
					int newPosition = buffer.Position + packetLength; 
					CoinEaten[i] = (EaterEatCoin) pf.CreatePacket(buffer, null);
					buffer.position(newPosition);			
				}
				deletedCoins= new short[buffer.getShort()];
				for (int i = 0; i < deletedCoins.Length; i ++)
				{
					deletedCoins[i] = protocol.ReadShort(buffer);
				}
				// score is read after the last deleted coin id. It lands on the right bytes only
				// if every list above consumed exactly what the writer produced.
				score = protocol.ReadInt(buffer);
			}

			/// <summary>
			/// Every array must be non-null, since each section starts by writing its Length; an
			/// empty array writes a count of zero and nothing else. Counts and body lengths go out
			/// as shorts, so each must fit in the short range for the reader to recover them.
			/// </summary>
			protected override void
				WritePacketData(
					IProtocol protocol,
					ByteBuffer buffer,
					IPacketFactory pf
				)
			{
				protocol.WriteInt(buffer, Frame);
				protocol.WriteShort(buffer, FishEggUpdateData.Length);
				for (int i = 0; i < FishEggUpdateData.Length; i ++)
				{
					// The body length is not known until the element has written itself. So a
					// placeholder short goes first, then the body, and the position returns to
					// patch in the real length: with bodyStart 42 and endPosition 60, the value 18
					// overwrites the placeholder.
					int lengthPosition = buffer.Position;
					protocol.WriteShort(buffer, 0); // null packet length, need to overwrite later
					int bodyStart = buffer.Position;
					// The element is stamped with the id the factory holds for it before its body
					// is written.
					FishEggUpdateData[i].SetPacketId(pf.GetPacketId(FishEggUpdateData[i]));
					FishEggUpdateData[i].WritePacketBody(protocol, buffer, pf);
					int endPosition = buffer.Position;
					buffer.position(lengthPosition);
					protocol.WriteShort(buffer, endPosition - bodyStart);
					// Seeking back to endPosition is required; without it the next element would
					// overwrite this body starting just after the patched length.
					buffer.position(endPosition);
				}
				protocol.WriteShort(buffer, EaterMovementUpdateData.Length);
				for (int i = 0; i < EaterMovementUpdateData.Length; i ++)
				{
					int lengthPosition = buffer.Position;
					protocol.WriteShort(buffer, 0); // null packet length, need to overwrite later
					int bodyStart = buffer.Position;
					EaterMovementUpdateData[i].SetPacketId(pf.GetPacketId(EaterMovementUpdateData[i]));
					EaterMovementUpdateData[i].WritePacketBody(protocol, buffer, pf);
					int endPosition = buffer.Position;
					buffer.position(lengthPosition);
					protocol.WriteShort(buffer, endPosition - bodyStart);
					buffer.position(endPosition);
				}
				protocol.WriteShort(buffer, EaterFoodUpdateData.Length);
				for (int i = 0; i < EaterFoodUpdateData.Length; i ++)
				{
					int lengthPosition = buffer.Position;
					protocol.WriteShort(buffer, 0); // null packet length, need to overwrite later
					int bodyStart = buffer.Position;
					EaterFoodUpdateData[i].SetPacketId(pf.GetPacketId(EaterFoodUpdateData[i]));
					EaterFoodUpdateData[i].WritePacketBody(protocol, buffer, pf);
					int endPosition = buffer.Position;
					buffer.position(lengthPosition);
					protocol.WriteShort(buffer, endPosition - bodyStart);
					buffer.position(endPosition);
				}
				protocol.WriteShort(buffer, foodsEaten.Length);
				for (int i = 0; i < foodsEaten.Length; i ++)
				{
					int lengthPosition = buffer.Position;
					protocol.WriteShort(buffer, 0); // null packet length, need to overwrite later
					int bodyStart = buffer.Position;
					foodsEaten[i].SetPacketId(pf.GetPacketId(foodsEaten[i]));
					foodsEaten[i].WritePacketBody(protocol, buffer, pf);
					int endPosition = buffer.Position;
					buffer.position(lengthPosition);
					protocol.WriteShort(buffer, endPosition - bodyStart);
					buffer.position(endPosition);
				}
				protocol.WriteShort(buffer, fishEggsEaten.Length);
				for (int i = 0; i < fishEggsEaten.Length; i ++)
				{
					int lengthPosition = buffer.Position;
					protocol.WriteShort(buffer, 0); // null packet length, need to overwrite later
					int bodyStart = buffer.Position;
					fishEggsEaten[i].SetPacketId(pf.GetPacketId(fishEggsEaten[i]));
					fishEggsEaten[i].WritePacketBody(protocol, buffer, pf);
					int endPosition = buffer.Position;
					buffer.position(lengthPosition);
					protocol.WriteShort(buffer, endPosition - bodyStart);
					buffer.position(endPosition);
				}
				protocol.WriteShort(buffer, eatersEaten.Length);
				for (int i = 0; i < eatersEaten.Length; i ++)
				{
					int lengthPosition = buffer.Position;
					protocol.WriteShort(buffer, 0); // null packet length, need to overwrite later
					int bodyStart = buffer.Position;
					eatersEaten[i].SetPacketId(pf.GetPacketId(eatersEaten[i]));
					eatersEaten[i].WritePacketBody(protocol, buffer, pf);
					int endPosition = buffer.Position;
					buffer.position(lengthPosition);
					protocol.WriteShort(buffer, endPosition - bodyStart);
					buffer.position(endPosition);
				}
				protocol.WriteShort(buffer, SpawnedSeaWeed.Length);
				for (int i = 0; i < SpawnedSeaWeed.Length; i ++)
				{
					int lengthPosition = buffer.Position;
					protocol.WriteShort(buffer, 0); // null packet length, need to overwrite later
					int bodyStart = buffer.Position;
					SpawnedSeaWeed[i].SetPacketId(pf.GetPacketId(SpawnedSeaWeed[i]));
					SpawnedSeaWeed[i].WritePacketBody(protocol, buffer, pf);
					int endPosition = buffer.Position;
					buffer.position(lengthPosition);
					protocol.WriteShort(buffer, endPosition - bodyStart);
					buffer.position(endPosition);
				}
				protocol.WriteShort(buffer, SpawnedFood.Length);
				for (int i = 0; i < SpawnedFood.Length; i ++)
				{
					int lengthPosition = buffer.Position;
					protocol.WriteShort(buffer, 0); // null packet length, need to overwrite later
					int bodyStart = buffer.Position;
					SpawnedFood[i].SetPacketId(pf.GetPacketId(SpawnedFood[i]));
					SpawnedFood[i].WritePacketBody(protocol, buffer, pf);
					int endPosition = buffer.Position;
					buffer.position(lengthPosition);
					protocol.WriteShort(buffer, endPosition - bodyStart);
					buffer.position(endPosition);
				}
				// Deleted seaweed ids, then deleted fish egg ids, go out as plain shorts after
				// their counts, matching the unframed reads.
				protocol.WriteShort(buffer, deletedSeaWeeds.Length);
				for (int i = 0; i < deletedSeaWeeds.Length; i ++)
				{
					protocol.WriteShort(buffer, deletedSeaWeeds[i]);
				}
				protocol.WriteShort(buffer, deletedFishEggs.Length);
				for (int i = 0; i < deletedFishEggs.Length; i ++)
				{
					protocol.WriteShort(buffer, deletedFishEggs[i]);
				}
				// Coin sections follow the two deleted lists. Moving either section means changing
				// the reader at the same point.
				protocol.WriteShort(buffer, CoinUpdateData.Length);
				for (int i = 0; i < CoinUpdateData.Length; i ++)
				{
					int lengthPosition = buffer.Position;
					protocol.WriteShort(buffer, 0); // null packet length, need to overwrite later
					int bodyStart = buffer.Position;
					CoinUpdateData[i].SetPacketId(pf.GetPacketId(CoinUpdateData[i]));
					CoinUpdateData[i].WritePacketBody(protocol, buffer, pf);
					int endPosition = buffer.Position;
					buffer.position(lengthPosition);
					protocol.WriteShort(buffer, endPosition - bodyStart);
					buffer.position(endPosition);
				}
				protocol.WriteShort(buffer, CoinEaten.Length);
				for (int i = 0; i < CoinEaten.Length; i ++)
				{
					int lengthPosition = buffer.Position;
					protocol.WriteShort(buffer, 0); // null packet length, need to overwrite later
					int bodyStart = buffer.Position;
					CoinEaten[i].SetPacketId(pf.GetPacketId(CoinEaten[i]));
					CoinEaten[i].WritePacketBody(protocol, buffer, pf);
					int endPosition = buffer.Position;
					buffer.position(lengthPosition);
					protocol.WriteShort(buffer, endPosition - bodyStart);
					buffer.position(endPosition);
				}
				protocol.WriteShort(buffer, deletedCoins.Length);
				for (int i = 0; i < deletedCoins.Length; i ++)
				{
					protocol.WriteShort(buffer, deletedCoins[i]);
				}
				// score closes the packet after deletedCoins, as the reader expects.
				protocol.WriteInt(buffer, score);
			}
	}
}
