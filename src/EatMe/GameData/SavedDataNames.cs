namespace EatMe.GameData
{
	public enum SavedDataNames
	{
		FIRST_LOGIN,
		LAST_LOGIN,
		SELECTED_FISH
	}
}
