// Stand-in for the Spine Unity runtime: SkeletonAnimator, a skeleton driven by a Unity Animator.
namespace Spine.Unity
{
	public class SkeletonAnimator : SkeletonRenderer
	{
	}
}
