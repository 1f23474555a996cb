namespace BranoVex.Network
{
    public enum ReadState
    {
        Start,
        Continue
    }
}
