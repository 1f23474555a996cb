// Stand-in for Unity Standard Assets' image effects: VignetteAndChromaticAberration, a camera effect whose settings
// are only held (nothing is rendered here).
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class VignetteAndChromaticAberration : MonoBehaviour
	{
		public float intensity = 0.036f;
		public float blur;
		public float blurSpread = 0.75f;
		public float chromaticAberration = 0.2f;
	}
}
