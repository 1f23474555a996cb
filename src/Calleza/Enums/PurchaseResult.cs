namespace Calleza.Enums
{
	public enum PurchaseResult
	{
		SUCCESSFUL,
		OK = SUCCESSFUL
	}
}
