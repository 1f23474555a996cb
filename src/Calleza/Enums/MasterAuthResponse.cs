namespace Calleza.Enums
{
	public enum MasterAuthResponse
	{
		SUCCESS,
		NOT_ACTIVE
	}
}
