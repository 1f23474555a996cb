namespace BranoVex.InAppPurchase
{
	public interface IServiceIAP
	{
	}
}
