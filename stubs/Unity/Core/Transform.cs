// Stand-in for the Unity engine: UnityEngine.Transform (hierarchy and plain stored position/rotation/scale; world = parent chain applied).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		internal Transform m_parent;
		Vector3 m_localPosition;
		Quaternion m_localRotation = Quaternion.identity;
		Vector3 m_localScale = Vector3.one;

		internal Transform() { }

		public Transform parent { get => m_parent; set => SetParent(value, true); }
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == (object)m_parent) return;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			bool was = go.activeInHierarchy;
			Detach();
			if (p != null) { m_parent = p; p.children.Add(this); }
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				var ps = m_parent != null ? m_parent.lossyScale : Vector3.one;
				m_localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			Lifecycle.ActiveChanged(go, was);
		}

		internal void Detach()
		{
			m_parent?.children.Remove(this);
			m_parent = null;
		}

		// AddComponent<RectTransform> replaces the plain Transform in place.
		internal void ReplaceWith(Transform t)
		{
			t.m_localPosition = m_localPosition;
			t.m_localRotation = m_localRotation;
			t.m_localScale = m_localScale;
			t.m_parent = m_parent;
			if (m_parent != null) m_parent.children[m_parent.children.IndexOf(this)] = t;
			foreach (var child in children) { child.m_parent = t; t.children.Add(child); }
			children.Clear();
			m_parent = null;
			t.go = go;
			go.components[go.components.IndexOf(this)] = t;
			go.m_transform = t;
			destroyed = true;
		}

		public bool IsChildOf(Transform p)
		{
			for (var t = this; t != null; t = t.m_parent)
				if (t == (object)p) return true;
			return false;
		}

		public int GetSiblingIndex() => m_parent != null ? m_parent.children.IndexOf(this) : 0;
		public void SetSiblingIndex(int index)
		{
			if (m_parent == null) return;
			var list = m_parent.children;
			list.Remove(this);
			list.Insert(System.Math.Clamp(index, 0, list.Count), this);
		}
		public void SetAsFirstSibling() => SetSiblingIndex(0);
		public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

		public Vector3 localPosition { get => m_localPosition; set => m_localPosition = value; }
		public Quaternion localRotation { get => m_localRotation; set => m_localRotation = value; }
		public Vector3 localScale { get => m_localScale; set => m_localScale = value; }
		public Vector3 localEulerAngles { get => m_localRotation.eulerAngles; set => m_localRotation = Quaternion.Euler(value); }
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 lossyScale => m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale);

		public Vector3 position
		{
			get => m_parent == null ? m_localPosition : m_parent.position + m_parent.rotation * Vector3.Scale(m_parent.lossyScale, m_localPosition);
			set
			{
				if (m_parent == null) { m_localPosition = value; return; }
				var v = Quaternion.Inverse(m_parent.rotation) * (value - m_parent.position);
				var s = m_parent.lossyScale;
				m_localPosition = new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
			}
		}

		public Quaternion rotation
		{
			get => m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation;
			set => m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value;
		}

		public void Rotate(Vector3 axis, float angle) => m_localRotation = m_localRotation * Quaternion.AngleAxis(angle, axis);

		static float Div(float a, float b) => b == 0f ? 0f : a / b;
	}
}
