// Stand-in for the Spine Unity runtime: SkeletonGraphic, a skeleton drawn in a UI canvas. Initialize builds a new
// skeleton and AnimationState (at Awake or first use); its tracks advance every frame.
using UnityEngine.UI;

namespace Spine.Unity
{
	public class SkeletonGraphic : MaskableGraphic
	{
		public string initialSkinName;
		public string startingAnimation;

		Skeleton skeleton;
		AnimationState state;

		public Skeleton Skeleton { get { Initialize(false); return skeleton; } }
		public AnimationState AnimationState { get { Initialize(false); return state; } }
		public bool IsValid => skeleton != null;

		protected override void Awake()
		{
			base.Awake();
			Initialize(false);
		}

		public void Initialize(bool overwrite)
		{
			if (IsValid && !overwrite)
				return;
			skeleton = new Skeleton();
			state = new AnimationState();
		}

		public void Hide(bool hide) { }

		public void UpdateMesh() { }

		void Update()
		{
			state?.Update(UnityEngine.Time.deltaTime);
		}
	}
}
