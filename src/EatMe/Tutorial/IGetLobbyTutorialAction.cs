namespace EatMe.Tutorial
{
    public interface IGetLobbyTutorialAction
    {
        LobbyTutorialAction GetLobbyTutorialAction(LobbyTutorialState state);
    }
}
