// Stand-in for the Unity engine: UnityEngine.GameObject (components, active flags, tags; scene objects are registered with the player loop).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal readonly bool inScene;   // false for prefab templates loaded by Resources: no messages, not found
		internal bool cloned;             // made by Instantiate from a filled original: EndScene leaves its fields alone
		internal Transform m_transform;
		bool m_active = true;

		public GameObject(string name) : this(name, null) { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			inScene = PlayerLoop.templates == 0;
			m_transform = new Transform();
			Attach(m_transform);
			if (inScene) PlayerLoop.objects.Add(this);
			if (inScene && PlayerLoop.suspend > 0) PlayerLoop.AddPending(this);
			if (components == null) return;
			PlayerLoop.suspend++;
			try { foreach (var t in components) AddComponent(t); }
			finally { PlayerLoop.Resume(); }
		}

		public Transform transform => m_transform;
		public GameObject gameObject => this;
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public bool activeSelf => m_active;
		public bool activeInHierarchy
		{
			get
			{
				for (var t = m_transform; t != null; t = t.m_parent)
					if (!t.go.m_active) return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (m_active == value || destroyed) return;
			bool was = activeInHierarchy;
			m_active = value;
			Lifecycle.ActiveChanged(this, was);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform)) return m_transform;
			if (type == typeof(RectTransform))
			{
				if (m_transform is RectTransform existing) return existing;
				var rt = new RectTransform();
				m_transform.ReplaceWith(rt);
				return rt;
			}
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var t in new[] { req.m_Type0, req.m_Type1 })
					if (t != null && GetComponent(t) == null) AddComponent(t);
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			Lifecycle.ComponentAdded(c);
			return c;
		}

		internal void Attach(Component c)
		{
			c.go = this;
			components.Add(c);
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type type)
		{
			foreach (var c in components)
				if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (var c in components)
				if (c is T t && !c.destroyed) list.Add(t);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			var all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default;
		}

		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			if (includeInactive || activeInHierarchy) Collect(list, includeInactive);
			return list.ToArray();
		}
		void Collect<T>(List<T> list, bool includeInactive)
		{
			if (!includeInactive && !m_active) return;
			list.AddRange(GetComponents<T>());
			foreach (var child in m_transform.children) child.go.Collect(list, includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			for (var t = m_transform; t != null; t = t.m_parent)
			{
				if (!t.go.activeInHierarchy) continue;
				var c = t.go.GetComponent<T>();
				if (c != null) return c;
			}
			return default;
		}

		// Active scene objects only, as Unity does.
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (var go in PlayerLoop.Active())
				if (go.tag == tag) return go;
			return null;
		}
		public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
	}
}
