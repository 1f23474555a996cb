// Stand-in for the Adjust attribution SDK: AdjustConfig, the environment and the attribution callback.
using System;

namespace com.adjust.sdk
{
	public class AdjustConfig
	{
		public readonly AdjustEnvironment environment;
		public Action<AdjustAttribution> attributionChangedDelegate;

		public AdjustConfig(string appToken, AdjustEnvironment environment)
		{
			this.environment = environment;
		}
	}
}
