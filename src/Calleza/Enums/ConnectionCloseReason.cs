namespace Calleza.Enums
{
	public enum ConnectionCloseReason
	{
		END_OF_HANDLING,
		NOT_AUTHED,
		ENCRYPTION_ERROR,
		SOMEBODY_LOGGED_IN_ON_ACC,
		ERROR
	}
}
