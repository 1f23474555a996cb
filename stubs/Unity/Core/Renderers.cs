// Stand-in for the Unity engine: renderer components (Renderer, SpriteRenderer, MeshRenderer, TrailRenderer, LineRenderer,
// TextMesh, ParticleSystem) as plain data; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material m_material;
		public bool enabled { get; set; } = true;
		public Material sharedMaterial { get => m_material; set => m_material = value; }
		public Material material { get => m_material ??= new Material { name = name }; set => m_material = value; }
		public Material[] materials { get => new[] { material }; set => m_material = value != null && value.Length > 0 ? value[0] : null; }
		public string sortingLayerName { get; set; } = "Default";
		public int sortingOrder { get; set; }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public bool flipX { get; set; }
	}

	public class MeshRenderer : Renderer { }

	public class TrailRenderer : Renderer
	{
		public float time { get; set; } = 5f;
		public float startWidth { get; set; } = 1f;
	}

	public class LineRenderer : Renderer
	{
		readonly List<Vector3> points = new List<Vector3>();
		public void SetPosition(int index, Vector3 position)
		{
			while (points.Count <= index) points.Add(Vector3.zero);
			points[index] = position;
		}
	}

	public class TextMesh : Component
	{
		public string text { get; set; } = "";
	}

	// Plays from Play until Stop; "emits" nothing.
	public class ParticleSystem : Component
	{
		bool playing = true;
		public bool isStopped => !playing || !gameObject.activeInHierarchy;
		public void Play(bool withChildren) => Each(withChildren, true);
		public void Stop() => Each(true, false);
		void Each(bool withChildren, bool play)
		{
			if (!withChildren) playing = play;
			else foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) p.playing = play;
		}
	}
}
