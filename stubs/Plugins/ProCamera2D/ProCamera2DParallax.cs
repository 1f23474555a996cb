// Stand-in for the ProCamera2D camera plug-in: ProCamera2DParallax, its parallax layers as plain data (the layers'
// cameras are not moved here).
using System.Collections.Generic;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
	public class ProCamera2DParallax : MonoBehaviour
	{
		public List<ProCamera2DParallaxLayer> ParallaxLayers = new List<ProCamera2DParallaxLayer>();
	}
}
