using UnityEngine;

namespace Toolbox.Util
{
    public static class PlatformHelper
    {
        public static bool IsAndroidPlayer()
        {
            return Application.platform == RuntimePlatform.Android;
        }

        public static bool IsIosPlayer()
        {
            return Application.platform == RuntimePlatform.IPhonePlayer;
        }
    }
}
