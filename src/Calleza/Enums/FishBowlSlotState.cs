namespace Calleza.Enums
{
	public enum FishBowlSlotState
	{
		EMPTY,
		LOCKED,
		UNLOCKING
	}
}
