// Stand-in for the ProCamera2D camera plug-in: ProCamera2D, on the camera object. Each LateUpdate it moves its object
// in x and y toward the influence-weighted centre of its targets; a follow smoothness of 0 follows at once, a larger
// one follows over about that many seconds.
using System.Collections.Generic;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
	public class ProCamera2D : MonoBehaviour
	{
		public float HorizontalFollowSmoothness = 0.15f;
		public float VerticalFollowSmoothness = 0.15f;
		public List<CameraTarget> CameraTargets = new List<CameraTarget>();

		public CameraTarget AddCameraTarget(Transform targetTransform, float targetInfluenceH = 1f, float targetInfluenceV = 1f, float duration = 0f, Vector2 targetOffset = default)
		{
			var target = new CameraTarget { TargetTransform = targetTransform, TargetInfluenceH = targetInfluenceH, TargetInfluenceV = targetInfluenceV, TargetOffset = targetOffset };
			CameraTargets.Add(target);
			return target;
		}

		public void RemoveCameraTarget(Transform targetTransform, float duration = 0f)
		{
			CameraTargets.RemoveAll(t => t.TargetTransform == targetTransform);
		}

		public void RemoveAllCameraTargets(float duration = 0f)
		{
			CameraTargets.Clear();
		}

		void LateUpdate()
		{
			float x = 0f, y = 0f, weightX = 0f, weightY = 0f;
			foreach (CameraTarget target in CameraTargets)
			{
				if (target.TargetTransform == null)
					continue;
				Vector3 p = target.TargetTransform.position;
				x += (p.x + target.TargetOffset.x) * target.TargetInfluenceH;
				y += (p.y + target.TargetOffset.y) * target.TargetInfluenceV;
				weightX += target.TargetInfluenceH;
				weightY += target.TargetInfluenceV;
			}
			Vector3 position = transform.position;
			if (weightX > 0f)
				position.x = Follow(position.x, x / weightX, HorizontalFollowSmoothness);
			if (weightY > 0f)
				position.y = Follow(position.y, y / weightY, VerticalFollowSmoothness);
			transform.position = position;
		}

		static float Follow(float from, float to, float smoothness) => smoothness <= 0f ? to : Mathf.Lerp(from, to, Time.deltaTime / smoothness);
	}
}
