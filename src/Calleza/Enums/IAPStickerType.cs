namespace Calleza.Enums
{
	public enum IAPStickerType
	{
		NONE,
		HOT,
		BEST_VALUE
	}
}
