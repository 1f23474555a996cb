public enum ClientSource
{
    GOOGLE,
    APPLE
}
