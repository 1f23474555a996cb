namespace Calleza.Enums
{
	public enum FishSkinType
	{
	}
}
