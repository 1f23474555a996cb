// Stand-in for the Unity engine: UnityEngine.Behaviour (a component that can be enabled; OnEnable/OnDisable on change).
namespace UnityEngine
{
	public class Behaviour : Component
	{
		bool m_enabled = true;

		public bool enabled
		{
			get => m_enabled;
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				Lifecycle.EnabledChanged(this);
			}
		}

		public bool isActiveAndEnabled => m_enabled && go != null && !destroyed && go.activeInHierarchy;
	}
}
