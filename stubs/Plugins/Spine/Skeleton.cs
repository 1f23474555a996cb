// Stand-in for the Spine runtime: Skeleton, holding the tint and the skin set on it (skins and poses are not drawn here).
using UnityEngine;

namespace Spine
{
	public class Skeleton
	{
		Color color = Color.white;

		public Skin Skin { get; private set; }

		public void SetSkin(string skinName) { Skin = new Skin(skinName); }
		public void SetToSetupPose() { }
		public void UpdateWorldTransform() { }
		public Color GetColor() => color;
		public void SetColor(Color value) { color = value; }
	}

	public class Skin
	{
		public Skin(string name) { Name = name; }
		public string Name { get; }
	}
}
