// Stand-in for Unity Standard Assets' image effects: BloomOptimized, a camera effect whose settings are only held
// (nothing is rendered here).
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class BloomOptimized : MonoBehaviour
	{
		public float intensity = 0.75f;
		public float blurSize = 1f;
		public int blurIterations = 1;
	}
}
