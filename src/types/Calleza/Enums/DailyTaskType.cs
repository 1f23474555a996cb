namespace Calleza.Enums
{
	public enum DailyTaskType
	{
	}
}
