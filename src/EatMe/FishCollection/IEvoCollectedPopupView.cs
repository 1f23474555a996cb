namespace EatMe.FishCollection
{
    public interface IEvoCollectedPopupView
    {
    }
}
