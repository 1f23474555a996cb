namespace EatMe.Trophy
{
    public interface ILobbyTrophyView
    {
    }
}
