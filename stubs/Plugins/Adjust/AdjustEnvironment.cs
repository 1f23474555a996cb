// Stand-in for the Adjust attribution SDK: the environment events are counted in.
namespace com.adjust.sdk
{
	public enum AdjustEnvironment { Sandbox, Production }
}
