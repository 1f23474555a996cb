namespace EatMe.Movement
{
	public enum ButtonPositionType
	{
		LEFT,
		RIGHT
	}
}
