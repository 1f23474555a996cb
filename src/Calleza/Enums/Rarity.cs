namespace Calleza.Enums
{
	// Also the last digit of an item's template id (templateId % 10).
	public enum Rarity
	{
		COMMON,
		UNCOMMON,
		RARE,
		EPIC,
		LEGENDARY,
		BABY
	}
}
