// Stand-in for the Spine Unity runtime: SkeletonAnimation, a world-space skeleton playing its AnimationState every frame.
namespace Spine.Unity
{
	public class SkeletonAnimation : SkeletonRenderer
	{
		public AnimationState state = new AnimationState();

		void Update()
		{
			state.Update(UnityEngine.Time.deltaTime);
		}
	}
}
