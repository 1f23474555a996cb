namespace Calleza.Enums
{
	public enum GiftGiveResult
	{
		SUCCESS,
		INVALID
	}
}
