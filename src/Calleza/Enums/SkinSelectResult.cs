namespace Calleza.Enums
{
	public enum SkinSelectResult
	{
		SUCCESS,
		NOT_OWNED
	}
}
