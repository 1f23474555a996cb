namespace Calleza.Enums
{
	public enum FriendActivity
	{
		NONE
	}
}
