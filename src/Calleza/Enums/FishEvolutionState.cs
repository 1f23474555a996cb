namespace Calleza.Enums
{
	public enum FishEvolutionState
	{
		UNKNOWN,
		LOCKED,
		AVAILABLE,
		BREEDING,
		BREEDED,
		UNLOCKED
	}
}
