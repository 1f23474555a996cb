// Stand-in for the Unity engine: UnityEngine.RaycastHit (what a physics ray query found).
namespace UnityEngine
{
	public struct RaycastHit
	{
		public Collider collider { get; set; }
	}
}
