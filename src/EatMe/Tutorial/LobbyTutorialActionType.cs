namespace EatMe.Tutorial
{
    public enum LobbyTutorialActionType
    {
        TOOLTIP,
        CALLOUT,
        FORCE_CLICK,
        FORCE_INTRO
    }
}
