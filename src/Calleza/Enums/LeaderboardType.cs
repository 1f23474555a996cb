namespace Calleza.Enums
{
	public enum LeaderboardType
	{
		GLOBAL
	}
}
