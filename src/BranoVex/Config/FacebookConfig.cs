namespace BranoVex.Config
{
    /// <summary>
    /// Serializable so it is stored inline on BranoVexConfig.
    /// </summary>
    [System.Serializable]
    public class FacebookConfig
    {
        public bool Enabled;
        /// <summary>
        /// Default only; a list saved with the serialized config replaces it.
        /// </summary>
        public string[] Permissions = { "email", "publish_actions" };

        // where the game is bookmarked on fb
        public string GameLocation;

        // where images are stored
        public string ImagesLocation;
        // where open graph tags that drive invite posts are located
        public string OpenGraphObjectsLocation;

        public string InviteTitle;
        public string InviteMessage;

        public string PostScreenShotMessage;
        public string PostScreenshotDescription;
    }
}
