public enum ButtonColor
{
	GREEN,
	RED,
	GRAY,
	FACEBOOK,
	GOOGLE
}
