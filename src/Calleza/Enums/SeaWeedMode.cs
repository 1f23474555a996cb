namespace Calleza.Enums
{
	public enum SeaWeedMode
	{
		Harmless,
		Danger
	}
}
