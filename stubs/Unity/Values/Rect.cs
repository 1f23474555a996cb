// Stand-in for the Unity engine: UnityEngine.Rect.
namespace UnityEngine
{
	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

		public Vector2 size { get { return new Vector2(width, height); } set { width = value.x; height = value.y; } }

		public override string ToString() => Fmt.F("(x:{0}, y:{1}, width:{2}, height:{3})", "F2", x, y, width, height);
	}
}
