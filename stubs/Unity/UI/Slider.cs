// Stand-in for the Unity engine: UnityEngine.UI.Slider. value stays within [0, maxValue]; a new value raises
// onValueChanged.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Slider : Selectable
	{
		float max = 1f, current;

		public UnityEvent<float> onValueChanged { get; set; } = new UnityEvent<float>();

		public float maxValue { get { return max; } set { max = value; Set(current); } }
		public float value { get { return current; } set { Set(value); } }

		void Set(float v)
		{
			v = Mathf.Clamp(v, 0f, max);
			if (current == v) return;
			current = v;
			onValueChanged.Invoke(v);
		}
	}
}
