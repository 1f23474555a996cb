// Stand-in for the Unity engine: UnityEngine.Collider (3D collider, plain data).
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
	}
}
