/*
 * Mirrors one fish-bowl slot's server state for listeners: UpdateSlotData swaps in a whole
 * SM_FISHBOWL_SLOT snapshot and raises OnUpdated, while DecrementUnlockTimeLeft counts the unlock
 * timer down locally between snapshots.
 */
using System;
using Calleza.Enums;
using Calleza.Packets;

namespace EatMe.FishBowl
{
	public class FishBowl
	{
		public event Action OnUpdated;
		public event Action<int> OnTimeLeftSecUpdate;

		private SM_FISHBOWL_SLOT slotData;

		public sbyte SlotId { get { return slotData.slotId; } }
		public FishBowlSlotState State { get { return slotData.state; } }
		public FishBowlTemplate Template { get { return slotData.item; } }
		/// <summary>
		/// True only for an UNLOCKING slot whose countdown has run out; a LOCKED slot with no time
		/// left does not count.
		/// </summary>
		public bool Unlocked { get { return slotData.state == FishBowlSlotState.UNLOCKING && slotData.stateChangeTimeLeftSec <= 0; } }
		public bool CanUnlockedByVideo
		{
			get { return slotData.mayOpenByVideo; }
		}
		public int TimeLeftUntilUnlockSec { get { return slotData.stateChangeTimeLeftSec; } }
		public bool IsInited;
		public bool IsNewFishBowl;

		public FishBowl(sbyte slotId)
		{
			this.slotData = new SM_FISHBOWL_SLOT { slotId = slotId, state = FishBowlSlotState.EMPTY };
		}

		internal void UpdateSlotData(SM_FISHBOWL_SLOT slotData)
		{
			// Set only on an EMPTY to LOCKED change after the first update, since IsInited is
			// still false for the first snapshot.
			this.IsNewFishBowl = IsInited && slotData.state == FishBowlSlotState.LOCKED && this.slotData.state == FishBowlSlotState.EMPTY;
			this.slotData = slotData;
			if (OnUpdated != null)
				OnUpdated.Invoke();

			IsInited = true;
		}

		internal void DecrementUnlockTimeLeft()
		{
			// At exactly zero OnUpdated fires instead of the per-second event; with no OnUpdated
			// listener the zero goes to OnTimeLeftSecUpdate.
			if (--this.slotData.stateChangeTimeLeftSec == 0 && OnUpdated != null)
			{
				OnUpdated.Invoke();
			}
			else
			{
				if (OnTimeLeftSecUpdate != null)
					OnTimeLeftSecUpdate.Invoke(this.TimeLeftUntilUnlockSec);
			}
		}
	}
}
