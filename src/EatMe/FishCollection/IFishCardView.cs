namespace EatMe.FishCollection
{
    public interface IFishCardView
    {
    }
}
