// Stand-in for the Unity engine: UnityEngine.LayerMask. Unity's built-in layers keep their numbers; a project layer
// gets the next free number (8 up) the first time its name is asked for, so the same name always gives the same layer.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly Dictionary<string, int> layers = new Dictionary<string, int>
		{
			{ "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
		};

		public static int NameToLayer(string layerName)
		{
			if (!layers.TryGetValue(layerName, out int layer)) layers[layerName] = layer = layers.Count + 3;
			return layer;
		}
	}
}
