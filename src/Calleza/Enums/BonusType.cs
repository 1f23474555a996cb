namespace Calleza.Enums
{
	public enum BonusType
	{
		NONE,
		SOUND_FX_UPGRADE
	}
}
