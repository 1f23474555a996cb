// Stand-in for the Spine Unity runtime: SkeletonRenderer, the component holding a world-space skeleton.
using UnityEngine;

namespace Spine.Unity
{
	public class SkeletonRenderer : MonoBehaviour
	{
		public string initialSkinName;
		public Skeleton skeleton = new Skeleton();

		public Skeleton Skeleton => skeleton;
		public bool valid => skeleton != null;
	}
}
