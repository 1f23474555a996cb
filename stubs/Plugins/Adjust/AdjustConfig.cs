// Stand-in for the Adjust attribution SDK: AdjustConfig, the app token, environment and attribution callback.
using System;

namespace com.adjust.sdk
{
	public class AdjustConfig
	{
		public readonly string appToken;
		public readonly AdjustEnvironment environment;
		public Action<AdjustAttribution> attributionChangedDelegate;

		public AdjustConfig(string appToken, AdjustEnvironment environment)
		{
			this.appToken = appToken;
			this.environment = environment;
		}
	}
}
