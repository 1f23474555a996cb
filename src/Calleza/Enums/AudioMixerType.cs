namespace Calleza.Enums
{
	public enum AudioMixerType
	{
		BG,
		SFX
	}
}
