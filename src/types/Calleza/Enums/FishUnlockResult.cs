namespace Calleza.Enums
{
	public enum FishUnlockResult
	{
		SUCCESS
	}
}
