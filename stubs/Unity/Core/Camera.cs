// Stand-in for the Unity engine: UnityEngine.Camera, orthographic maths only (the camera looks along +z, no rotation
// applied to screen mapping). Screen (0,0) is bottom-left; the view is 2*orthographicSize world units high.
namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5f;
		public float aspect => (float)Screen.width / Screen.height;

		// The first enabled camera tagged "MainCamera", else the first enabled camera.
		public static Camera main
		{
			get
			{
				Camera any = null;
				foreach (var go in PlayerLoop.Active())
				{
					var cam = go.GetComponent<Camera>();
					if (cam == null || !cam.enabled) continue;
					if (go.tag == "MainCamera") return cam;
					any ??= cam;
				}
				return any;
			}
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			var c = transform.position;
			return new Vector3(c.x + (p.x / Screen.width - 0.5f) * 2f * orthographicSize * aspect,
				c.y + (p.y / Screen.height - 0.5f) * 2f * orthographicSize, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			var c = transform.position;
			return new Vector3(((w.x - c.x) / (2f * orthographicSize * aspect) + 0.5f) * Screen.width,
				((w.y - c.y) / (2f * orthographicSize) + 0.5f) * Screen.height, w.z - c.z);
		}

		public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0f)), transform.rotation * Vector3.forward);
	}
}
