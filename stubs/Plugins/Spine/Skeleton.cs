// Stand-in for the Spine runtime: Skeleton, holding the skin name and tint set on it.
using UnityEngine;

namespace Spine
{
	public class Skeleton
	{
		Color color = Color.white;

		public string Skin { get; private set; }

		public void SetSkin(string skinName) { Skin = skinName; }
		public void SetToSetupPose() { }
		public void UpdateWorldTransform() { }
		public Color GetColor() => color;
		public void SetColor(Color value) { color = value; }
	}
}
