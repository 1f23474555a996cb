namespace Calleza.Enums
{
	public enum AchievementID
	{
	}
}
