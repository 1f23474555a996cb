namespace Calleza.Enums
{
	public enum DeviceType
	{
		ANDROID,
		IOS
	}
}
