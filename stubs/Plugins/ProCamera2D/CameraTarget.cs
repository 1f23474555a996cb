// Stand-in for the ProCamera2D camera plug-in: CameraTarget, a transform the camera follows and its weight on each axis.
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
	public class CameraTarget
	{
		public Transform TargetTransform;
		public float TargetInfluenceH = 1f;
		public float TargetInfluenceV = 1f;
		public Vector2 TargetOffset;
	}
}
