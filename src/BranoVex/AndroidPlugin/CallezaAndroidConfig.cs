using System;

namespace BranoVex.AndroidPlugin
{
	[Serializable]
	public class CallezaAndroidConfig
	{
	}
}
