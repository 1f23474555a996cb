namespace EatMe.Skins
{
	public interface IFishSkin
	{
	}
}
