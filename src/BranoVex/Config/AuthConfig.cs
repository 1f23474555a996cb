/*
 * Serializable login and version settings with two derived values: a client source chosen from the
 * running platform, and a numeric client version plus a display string built from the version
 * fields.
 */
using Calleza.Enums;
using UnityEngine;

namespace BranoVex.Config
{
    [System.Serializable]
    // when making changes please document changes in Documentation/Configuration.md
    public class AuthConfig
    {
        public bool AutoUpdateClientSource;
        public string TestAuthUserId;
        public bool UseTestAuthUserId;
        public string BundleID;
        public bool AutoLogin;


        public ClientSource ClientSource;
        /// <summary>
        /// Ignores the serialized ClientSource field: Android yields GOOGLE and every other
        /// platform yields APPLE.
        /// </summary>
        public ClientSource clientSource
        {
            get
            {
                return Application.platform == RuntimePlatform.Android ? ClientSource.GOOGLE : ClientSource.APPLE;
            }
        }

        public int ClientCommonVersion;


        public int MajorVersionCode;
		public int MinorVersionCode;
		public int HotfixVerionCode;
		public string Branch;
		public int BuildNumber;

        public int ClientVersion
        {
            // Weights major, minor and hotfix by 1000, 100 and 10, so 2.3.4 gives 2340;
            // BuildNumber is left out.
            get { return MajorVersionCode * 1000 + MinorVersionCode * 100 + HotfixVerionCode * 10; }
        }

		public string ClientVersionStr
		{
			get { return $"{MajorVersionCode}.{MinorVersionCode}.{HotfixVerionCode}-{Branch}-{BuildNumber}"; }
		}
    }
}
