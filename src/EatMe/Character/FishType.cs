namespace EatMe.Character
{
    public enum FishType
    {
        Piranha,
        Shark,
        PufferFish,
        Octopus,
        BlueWhale,
        Seahorse,
        Turtle
    }
}
