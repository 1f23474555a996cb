// Stand-in for the Spine Unity side of the fish characters: SpineAnimator, a skeleton component whose data asset and
// slot attachments are set by name (nothing is drawn here).
using UnityEngine;

namespace Spine.Unity
{
	public class SpineAnimator : MonoBehaviour
	{
		public void SetSkeletonDataAsset(SkeletonDataAsset dataAsset) { }

		public void SetAttachment(string slotName, string attachmentName) { }
	}
}
