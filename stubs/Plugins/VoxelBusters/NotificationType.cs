// Stand-in for VoxelBusters Cross-Platform Native Plugins: the kinds of notification the app asks to show.
using System;

namespace VoxelBusters.NativePlugins
{
	[Flags]
	public enum NotificationType { Badge = 1, Sound = 2, Alert = 4 }
}
