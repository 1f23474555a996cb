// Stand-in for the Spine Unity runtime: SkeletonGraphic, a skeleton drawn in a UI canvas. Initialize builds a new
// skeleton with initialSkinName and a new AnimationState playing startingAnimation (at Awake or first use); its tracks
// advance every frame.
using UnityEngine.UI;

namespace Spine.Unity
{
	public class SkeletonGraphic : MaskableGraphic
	{
		public SkeletonDataAsset skeletonDataAsset;
		public string initialSkinName;
		public string startingAnimation;
		public bool startingLoop;

		Skeleton skeleton;
		AnimationState state;

		public Skeleton Skeleton { get { Initialize(false); return skeleton; } }
		public AnimationState AnimationState { get { Initialize(false); return state; } }
		public bool IsValid => skeleton != null;
		public bool Hidden { get; private set; }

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
			if (!string.IsNullOrEmpty(initialSkinName))
				skeleton.SetSkin(initialSkinName);
			state = new AnimationState();
			if (!string.IsNullOrEmpty(startingAnimation))
				state.SetAnimation(0, startingAnimation, startingLoop);
		}

		public void Hide(bool hide) { Hidden = hide; }

		public void UpdateMesh() { }

		void Update()
		{
			state?.Update(UnityEngine.Time.deltaTime);
		}
	}
}
