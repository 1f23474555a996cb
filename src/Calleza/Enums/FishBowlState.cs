namespace Calleza.Enums
{
	public enum FishBowlState
	{
		EMPTY,
		LOCKED,
		OPENING,
		UNLOCKED
	}
}
