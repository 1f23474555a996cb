namespace Calleza.Enums
{
	public enum SkinSelectResult
	{
	}
}
