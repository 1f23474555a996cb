// Stand-in for the ProCamera2D camera plug-in: ProCamera2D, on the camera object. Each LateUpdate it moves its object
// in x and y toward the centre of its targets; a follow smoothness of 0 follows at once, a larger one follows over
// about that many seconds.
using System.Collections.Generic;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
	public class ProCamera2D : MonoBehaviour
	{
		public float HorizontalFollowSmoothness = 0.15f;
		public float VerticalFollowSmoothness = 0.15f;
		readonly List<Transform> targets = new List<Transform>();

		public void AddCameraTarget(Transform targetTransform) => targets.Add(targetTransform);

		public void RemoveCameraTarget(Transform targetTransform) => targets.Remove(targetTransform);

		public void RemoveAllCameraTargets(float duration = 0f) => targets.Clear();

		void LateUpdate()
		{
			targets.RemoveAll(t => t == null);
			if (targets.Count == 0)
				return;
			Vector3 centre = Vector3.zero;
			foreach (Transform target in targets)
				centre += target.position / targets.Count;
			Vector3 position = transform.position;
			position.x = Follow(position.x, centre.x, HorizontalFollowSmoothness);
			position.y = Follow(position.y, centre.y, VerticalFollowSmoothness);
			transform.position = position;
		}

		static float Follow(float from, float to, float smoothness) => smoothness <= 0f ? to : Mathf.Lerp(from, to, Time.deltaTime / smoothness);
	}
}
