// Stand-in for VoxelBusters Cross-Platform Native Plugins: CrossPlatformNotification, a local notification's content.
using System;

namespace VoxelBusters.NativePlugins
{
	public class CrossPlatformNotification
	{
		public class AndroidSpecificProperties
		{
			public string ContentTitle { get; set; }
		}

		public class iOSSpecificProperties
		{
		}

		public string AlertBody { get; set; }
		public DateTime FireDate { get; set; }
		public AndroidSpecificProperties AndroidProperties { get; set; }
		public iOSSpecificProperties iOSProperties { get; set; }
	}
}
