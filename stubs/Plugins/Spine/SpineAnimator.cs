// Stand-in for the Spine Unity side of the fish characters: SpineAnimator, a skeleton component whose data asset and
// slot attachments are set by name (recorded only).
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity
{
	public class SpineAnimator : MonoBehaviour
	{
		public SkeletonDataAsset SkeletonDataAsset { get; private set; }
		public Dictionary<string, string> Attachments { get; } = new Dictionary<string, string>();

		public void SetSkeletonDataAsset(SkeletonDataAsset dataAsset) { SkeletonDataAsset = dataAsset; }

		public void SetAttachment(string slotName, string attachmentName) { Attachments[slotName] = attachmentName; }
	}
}
