namespace EatMe.GameData
{
	// One tier per five stars, counted from 1 (GameDataContainer.CalculateTier).
	public enum TournamentTier
	{
	}
}
