// Stand-in for the Unity engine: UnityEngine.UI.Slider. value stays within [minValue, maxValue]; a new value raises
// onValueChanged.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }

		float min, max = 1f, current;

		public SliderEvent onValueChanged { get; set; } = new SliderEvent();

		public float minValue { get { return min; } set { min = value; Set(current); } }
		public float maxValue { get { return max; } set { max = value; Set(current); } }
		public float value { get { return current; } set { Set(value); } }

		void Set(float v)
		{
			v = Mathf.Clamp(v, min, max);
			if (current == v) return;
			current = v;
			onValueChanged.Invoke(v);
		}
	}
}
