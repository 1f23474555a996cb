namespace EatMe.UI.Game
{
    public enum AnimationState
    {
        COMPLETED,
        IN_PROGRESS
    }
}
