namespace EatMe.Skins
{
	public interface IFishSkin
	{
		void SetSkinType(sbyte skinId);
	}
}
