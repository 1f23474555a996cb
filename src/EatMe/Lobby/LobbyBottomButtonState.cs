namespace EatMe.Lobby
{
    // Same values as Calleza.Enums.PageType (LobbyBottomButtonGroupController casts one to the other).
    public enum LobbyBottomButtonState
    {
        Hide = 0,
        Shop = 1,
        Fishes = 2,
        StartPlay = 3,
        Friends = 4,
        Trophy = 5,
        Tournament = 6
    }
}
