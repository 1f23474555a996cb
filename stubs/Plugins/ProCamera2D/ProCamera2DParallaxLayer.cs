// Stand-in for the ProCamera2D camera plug-in: one parallax layer, its camera and its speed relative to the main camera.
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
	public class ProCamera2DParallaxLayer
	{
		public Transform CameraTransform;
		public float Speed = 1f;
	}
}
