namespace Calleza.Enums
{
	public enum TutorialQuestType
	{
		NONE,
		PROVING_GROUNDS_I,
		PROVING_GROUNDS_II,
		COMPLETE_EVO,
		BUY_SKIN
	}
}
