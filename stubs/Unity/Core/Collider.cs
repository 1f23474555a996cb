// Stand-in for the Unity engine: UnityEngine.Collider (3D collider; there is no 3D geometry).
namespace UnityEngine
{
	public class Collider : Component { }
}
