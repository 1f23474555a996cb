namespace Calleza.Enums
{
	public enum SaleType
	{
	}
}
