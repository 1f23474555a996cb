/*
 * Packet describing one evolution stage of a fish: its evolution index, a nested fish data packet,
 * a list of item unlock costs, its evolution state and the epoch time in milliseconds when
 * breeding finishes. Each nested packet is framed by a short length: reading jumps to start plus
 * that length after parsing, and writing fills in a placeholder short once the body is written.
 * Init must run after the packet is read, because it builds ItemsRequiredStatus from unlockCosts.
 * The progress and lookup helpers all sum or search that array, and breeding timing compares the
 * finish time with the current clock.
 */
using System.Linq;
using EatMe.Character;
using EatMe.FishCollection;
using EatMe.GameData;
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using BranoVex.Util;
using Calleza.Enums;
using UnityEngine;

namespace Calleza.Packets
{
	public class SM_FISH_EVOLUTION_INFO : Packet
	{
		public const int MAX_EVOLUTIONS = 10;
		public FishType FishType { get; private set; }
		public string Name { get; private set; }
		public string Description { get; private set; }
		public ItemRequiredStatus[] ItemsRequiredStatus;

		public sbyte evolution;
		public FishData data;
		public SM_ITEM_INFO[] unlockCosts;

		public FishEvolutionState fishState;
		public long fishFinishedBreedingTimeMs;

		/// <summary>
		/// Stays unique across fish types only while evolution is below MAX_EVOLUTIONS; for example
		/// fish type 3 at evolution 2 gives 32.
		/// </summary>
		public int FishEvolutionUniqueId => (int)FishType * MAX_EVOLUTIONS + evolution;
		
		/// <summary>
		/// TimeRemainingMs is recomputed from the clock on each read, so this turns true on its own
		/// once the finish time has passed.
		/// </summary>
		public bool IsReadyToHatch => fishState == FishEvolutionState.BREEDING && TimeRemainingMs < 0;
		
		public long TimeRemainingMs => fishFinishedBreedingTimeMs - DateUtil.CurrentEpocTimeMillis();
		
		public void Init(FishType fishType, string name, string desc)
		{
			FishType = fishType;
			Name = name;
			Description = desc;
			// Needs unlockCosts filled by ReadPacketData first. Each new entry subscribes itself
			// to player item updates in its constructor.
			ItemsRequiredStatus = new ItemRequiredStatus[unlockCosts.Length];
			for (int i = 0; i < unlockCosts.Length; i++)
			{
				SM_ITEM_INFO unlockCost = unlockCosts[i];
				ItemsRequiredStatus[i] = new ItemRequiredStatus(unlockCost.itemId, unlockCost.amount);
			}
		}

		public int GetPrevTotalItemsCollected()
		{
			// Each item counts at most its required amount, so a surplus of one item cannot cover
			// another's shortfall; needing 5 and 3 while holding 8 and 1 gives 5 + 1 = 6.
			return ItemsRequiredStatus.Sum(irs => Mathf.Min(irs.PrevItemCollectedCount, irs.ItemRequiredAmount));
		}

		public int GetTotalItemsNeeded()
		{
			return ItemsRequiredStatus.Sum(irs => irs.ItemRequiredAmount);
		}

		public bool HasFoundAnyParts()
		{
			//  for parts before first egg!
			return fishState != FishEvolutionState.UNKNOWN || GetTotalItemsCollected() > 0;
		}

		public int GetTotalItemsCollected()
		{
			return ItemsRequiredStatus.Sum(irs => Mathf.Min(irs.ItemCollectedCount, irs.ItemRequiredAmount));
		}

		public bool HasCollectedAllItems()
		{
			return GetTotalItemsNeeded() <= GetTotalItemsCollected();
		}

		public float GetCollectedProgressPercentage()
		{
			return (float)(GetTotalItemsCollected())/(float)GetTotalItemsNeeded();
		}

		public int GetCostToSpeedupBreeding()
		{
			return Singleton<FishCollectionService>.Instance.GetCostToSpeedupBreeding(this.TimeRemainingMs);
		}
		
		public bool HasEnoughToSpeedupBreeding(out int cost)
		{
			cost = GetCostToSpeedupBreeding();
			// A cost of -1 from the collection service returns false without checking premium
			// currency.
			return cost != -1 && Singleton<PlayerGameDataService>.Instance.EnoughPremiumCurrency(cost);
		}

		public bool RequiresItem(int itemTemplateId)
		{
			return ItemsRequiredStatus.Any(irs => irs.TemplateId == itemTemplateId);
		}
		
		public ItemRequiredStatus GetItemRequireStatus(int templateId)
		{
			// Returns null when no entry has that template id.
			return ItemsRequiredStatus.FirstOrDefault(item => item.TemplateId == templateId);
		}

		protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			evolution = protocol.ReadSByte(buffer);
			// Declared byte length of the nested fish data; moving the buffer to its end
			// afterwards skips any bytes the parser left unread.
			int fishDataLength = protocol.ReadShort(buffer);
			int pos = buffer.Position;
			data = (FishData)pf.CreatePacket(buffer);
			buffer.position(pos + fishDataLength);
			// The item count is read straight from the buffer as a short, not through the
			// protocol.
			unlockCosts = new SM_ITEM_INFO[buffer.getShort()];
			for (int i = 0; i < unlockCosts.Length; i++)
			{
				int itemLength = protocol.ReadShort(buffer);
				int itemStart = buffer.Position;
				unlockCosts[i] = (SM_ITEM_INFO)pf.CreatePacket(buffer);
				buffer.position(itemStart + itemLength);
			}

			// Read as an enum here but written back as a single byte in WritePacketData.
			fishState = (FishEvolutionState)protocol.ReadEnum(buffer, typeof(FishEvolutionState));
			fishFinishedBreedingTimeMs = protocol.ReadLong(buffer);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteSByte(buffer, evolution);
			int lenPos = buffer.Position;
			// Placeholder length, overwritten by WriteLengthAt once the body size is known.
			protocol.WriteShort(buffer, 0);
			int start = buffer.Position;
			data.SetPacketId(pf.GetPacketId(data));
			data.WritePacketBody(protocol, buffer, pf);
			WriteLengthAt(protocol, buffer, lenPos, start);
			protocol.WriteShort(buffer, unlockCosts.Length);
			for (int i = 0; i < unlockCosts.Length; i++)
			{
				int itemLenPos = buffer.Position;
				protocol.WriteShort(buffer, 0);
				int itemStart = buffer.Position;
				unlockCosts[i].SetPacketId(pf.GetPacketId(unlockCosts[i]));
				unlockCosts[i].WritePacketBody(protocol, buffer, pf);
				WriteLengthAt(protocol, buffer, itemLenPos, itemStart);
			}

			protocol.WriteByte(buffer, (byte)fishState);
			protocol.WriteLong(buffer, fishFinishedBreedingTimeMs);
		}

		/// <summary>
		/// Measures the bytes written since start, jumps back to overwrite the placeholder with
		/// that count, then returns to the end so writing continues after the body.
		/// </summary>
		private static void WriteLengthAt(IProtocol protocol, ByteBuffer buffer, int lenPos, int start)
		{
			int end = buffer.Position;
			buffer.position(lenPos);
			protocol.WriteShort(buffer, end - start);
			buffer.position(end);
		}
	}
}
