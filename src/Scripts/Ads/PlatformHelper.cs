using UnityEngine;

namespace Toolbox.Util
{
	public static class PlatformHelper
	{
		public static bool IsIosPlayer()
		{
			return Application.platform == RuntimePlatform.IPhonePlayer;
		}
	}
}
