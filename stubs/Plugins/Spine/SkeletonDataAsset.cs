// Stand-in for the Spine Unity runtime: SkeletonDataAsset, a blank placeholder for a skeleton's art and animations.
namespace Spine.Unity
{
	public class SkeletonDataAsset : UnityEngine.Object
	{
	}
}
