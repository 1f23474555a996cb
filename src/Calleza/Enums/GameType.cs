namespace Calleza.Enums
{
	public enum GameType
	{
	}
}
