namespace Calleza.Enums
{
	public enum AbnormalStateType
	{
		STUN,
		SPEED_UP,
		INVISIBLE,
		INVISIBLE_EAT_ALL,
		SHELL,
		SHELL_EAT_FOOD,
		SHELL_EAT_ALL,
		CONFUSION,
		TELEPORTING,
		BLOW_UP,
		SOLAR_FLARE,
		SHRINK_DOWN
	}
}
