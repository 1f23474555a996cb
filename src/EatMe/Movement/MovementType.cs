namespace EatMe.Movement
{
	public enum MovementType
	{
		JOYSTICK,
		TAP
	}
}
