namespace Calleza.Enums
{
	// CHIPS is 0: ShopService lists default(ProductType) among the shop's products beside CHEST, PREMIUM_CURRENCY and SKIN.
	public enum ProductType
	{
		CHIPS,
		GOLDS = CHIPS,
		PREMIUM_COIN = CHIPS,
		PREMIUM_CURRENCY,
		CURRENCY = PREMIUM_CURRENCY,
		SKIN,
		ITEM,
		CHEST,
		PACK,
		NO_ADS
	}
}
