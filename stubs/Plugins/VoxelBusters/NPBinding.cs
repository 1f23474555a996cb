// Stand-in for VoxelBusters Cross-Platform Native Plugins: NPBinding, the entry to the native services.
namespace VoxelBusters.NativePlugins
{
	public static class NPBinding
	{
		public static NotificationService NotificationService { get; } = new NotificationService();
	}
}
