// Stand-in for the Unity engine: 2D colliders and trigger messages, and 3D Physics queries. After each fixed step, circle
// colliders that overlap (one of them a trigger) send OnTriggerEnter2D/OnTriggerExit2D to the scripts of both objects.
// There is no 3D geometry, so 3D ray queries hit nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius { get; set; } = 0.5f;
	}

	public static class Physics
	{
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) => new RaycastHit[0];
	}

	internal static class Triggers
	{
		static readonly Dictionary<(int, int), (CircleCollider2D a, CircleCollider2D b)> touching = new Dictionary<(int, int), (CircleCollider2D, CircleCollider2D)>();

		internal static void Step()
		{
			var all = new List<CircleCollider2D>();
			foreach (var go in PlayerLoop.Active())
				foreach (var cc in go.GetComponents<CircleCollider2D>())
					if (cc.enabled) all.Add(cc);
			var now = new HashSet<(int, int)>();
			var centres = new Vector2[all.Count];
			var radii = new float[all.Count];
			for (int i = 0; i < all.Count; i++) { centres[i] = all[i].transform.position; radii[i] = Radius(all[i]); }
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					var a = all[i];
					var b = all[j];
					if (!a.isTrigger && !b.isTrigger || !Overlap(centres[i], radii[i], centres[j], radii[j]) || a.gameObject == b.gameObject) continue;
					var key = (a.id, b.id);
					now.Add(key);
					if (touching.ContainsKey(key)) continue;
					touching[key] = (a, b);
					Send(a, b, "OnTriggerEnter2D");
				}
			foreach (var pair in new List<KeyValuePair<(int, int), (CircleCollider2D a, CircleCollider2D b)>>(touching))
			{
				if (now.Contains(pair.Key)) continue;
				touching.Remove(pair.Key);
				Send(pair.Value.a, pair.Value.b, "OnTriggerExit2D");
			}
		}

		static bool Overlap(Vector2 pa, float ra, Vector2 pb, float rb)
		{
			float dx = pa.x - pb.x, dy = pa.y - pb.y, r = ra + rb;
			return dx * dx + dy * dy < r * r;
		}

		static float Radius(CircleCollider2D c)
		{
			var s = c.transform.lossyScale;
			return c.radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
		}

		static void Send(Collider2D a, Collider2D b, string message)
		{
			foreach (var (self, other) in new[] { (a, b), (b, a) })
				if (!self.gameObject.destroyed && self.gameObject.activeInHierarchy)
					foreach (var c in self.gameObject.components.ToArray())
						if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Lifecycle.Send(mb, message, other);
		}

		internal static void Clear() => touching.Clear();
	}
}
