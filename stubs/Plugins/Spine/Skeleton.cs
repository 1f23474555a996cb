// Stand-in for the Spine runtime: Skeleton, holding the tint set on it (skins and poses are not drawn here).
using UnityEngine;

namespace Spine
{
	public class Skeleton
	{
		Color color = Color.white;

		public void SetSkin(string skinName) { }
		public void SetToSetupPose() { }
		public void UpdateWorldTransform() { }
		public Color GetColor() => color;
		public void SetColor(Color value) { color = value; }
	}
}
