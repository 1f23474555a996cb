// Stand-in for the Unity engine: UnityEngine.Ray.
namespace UnityEngine
{
	public struct Ray
	{
		public Vector3 origin { get; set; }
		Vector3 dir;
		public Vector3 direction { get { return dir; } set { dir = value.normalized; } }

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; dir = direction.normalized; }
	}
}
