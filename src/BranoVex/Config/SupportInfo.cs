namespace BranoVex.Config
{
    /// <summary>
    /// Contact details for support, serialized inline in BranoVexConfig.
    /// </summary>
    [System.Serializable]
    // when making changes please document changes in Documentation/Configuration.md
    public class SupportInfo
    {
        public string DisplayName;
        public string PhoneNumber;
        public string EmailAddress;
    }
}
