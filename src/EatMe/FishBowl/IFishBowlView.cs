namespace EatMe.FishBowl
{
	public interface IFishBowlView
	{
	}
}
